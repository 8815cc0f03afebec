/*
 * Checks the client-secret token round trip. A token made by one ClientSecretToken is validated by
 * others built with a different secret, audience or clock. A value from Validate means the token
 * was accepted, so the tests assert only on HasValue.
 */
using System.Collections.Generic;
using AlviVel.Common.ClientSecretTokenAuth.Client;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using Xunit;

namespace AlviVel.Tests.Common
{
    public class ClientSecretTokenTests
    {
        /// <summary>
        /// A logger sink that drops every entry and reports no level as enabled.
        /// </summary>
        private class NoLog : ILogAdapter
        {
            public void Send(LogEntry logEntry) { }
            public bool ShouldLog(LogLevel level) => false;
        }

        /// <summary>
        /// Builds a token service from a secret, a clock and the audiences it accepts.
        /// </summary>
        private static ClientSecretToken Token(string secret, ITimeNow timeNow, params string[] audiences) =>
            new ClientSecretToken(timeNow, new Logger(new NoLog()), new ClientSecretTokenSettings(secret, new List<string>(audiences)));

        [Fact]
        public void ATokenVerifiesOnlyWithTheSameSecretAudienceAndInTime()
        {
            var now = new PlatformTime();
            var token = Token("a-shared-secret-of-at-least-32-chars", now, "app").Create("app");

            Assert.True(Token("a-shared-secret-of-at-least-32-chars", now, "app").Validate(token).HasValue);
            // Each refused case changes one thing from the accepted one: the secret, the accepted
            // audience or the token text.
            Assert.False(Token("another-secret-entirely-also-32-chars", now, "app").Validate(token).HasValue);
            Assert.False(Token("a-shared-secret-of-at-least-32-chars", now, "portal").Validate(token).HasValue);
            Assert.False(Token("a-shared-secret-of-at-least-32-chars", now, "app").Validate("not.a.token").HasValue);

            // Ten minutes of life plus ten of clock skew: an hour-old token is refused.
            var hourAgo = new CannedTimeNow(now.UtcNow.AddPeriod(TimePeriod.FromHours(-1)));
            // The canned clock, an hour behind, signs the old token, while validation uses the
            // real clock.
            hourAgo.UseMockedTime();
            var old = Token("a-shared-secret-of-at-least-32-chars", hourAgo, "app").Create("app");
            Assert.False(Token("a-shared-secret-of-at-least-32-chars", now, "app").Validate(old).HasValue);
        }

        [Fact]
        public void AShortSecretIsRefused()
        {
            // The constructor itself throws for a five-character secret, before any token is made.
            Assert.Throws<System.ArgumentException>(() => Token("short", new PlatformTime(), "app"));
        }
    }
}
