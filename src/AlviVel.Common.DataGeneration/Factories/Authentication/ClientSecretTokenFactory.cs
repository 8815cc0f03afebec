/*
 * Creates ClientSecretToken instances for tests. It wraps a secret and an audience list in
 * ClientSecretTokenSettings and passes them, with the supplied clock and logger, to the token's
 * constructor. The shorter overload delegates to the longer one with a single literal audience
 * entry.
 */
using System.Collections.Generic;
using AlviVel.Common.ClientSecretTokenAuth.Client;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Factories.Authentication
{
    public class ClientSecretTokenFactory
    {
        public static ClientSecretToken TestClientSecretToken(string clientSecret, ILogger logger, ITimeNow timeNow)
        {
            return TestClientSecretToken(clientSecret, new List<string> {"audience"}, logger, timeNow);
        }

        /// <summary>
        /// Because the clock is a parameter, a test can pass the ITimeNow from CustomTimeNowBuilder
        /// to pin the time the token sees.
        /// </summary>
        public static ClientSecretToken TestClientSecretToken(string clientSecret, List<string> audiences,
            ILogger logger, ITimeNow timeNow)
        {
            var settings = new ClientSecretTokenSettings(clientSecret, audiences);
            return new ClientSecretToken(timeNow, logger, settings);
        }
    }
}
