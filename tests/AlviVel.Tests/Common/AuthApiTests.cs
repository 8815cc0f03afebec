/*
 * Checks that AuthApi's register call sends the password in a form body and reads the new
 * account's id from the JSON answer. It does this with no network: a recording client stands in
 * for the HTTP client, so the test can inspect exactly what was posted.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support;
using Xunit;

namespace AlviVel.Tests.Common
{
    public class AuthApiTests
    {
        /// <summary>
        /// Drops every log entry, and ShouldLog returns false so the logger is given nothing to
        /// send.
        /// </summary>
        private class NoLog : ILogAdapter
        {
            public void Send(LogEntry logEntry) { }
            public bool ShouldLog(LogLevel level) => false;
        }

        /// <summary>Keeps the last posted resource and body and answers with the given JSON.</summary>
        private class RecordingHttpClient : IAlviVelHttpClient
        {
            private readonly string _answer;

            public RecordingHttpClient(string answer) => _answer = answer;

            public Resource Resource { get; private set; }
            public IBody Body { get; private set; }

            /// <summary>
            /// Keeps the resource and body of the latest call and always answers 200 OK with the
            /// JSON given to the constructor.
            /// </summary>
            public Task<HttpResult> Post(Resource resource, IBody body)
            {
                Resource = resource;
                Body = body;
                return Task.FromResult(HttpResult.Success(_answer, HttpStatusCode.OK, new Uri("http://127.0.0.1/")));
            }

            /// <summary>
            /// Register is expected to post only, so any other verb throws and fails the test.
            /// </summary>
            public Task<HttpResult> Get(Resource resource) => throw new NotSupportedException();
            public Task<HeadResult> Head(Resource resource) => throw new NotSupportedException();
            public Task<HttpResult> Put(Resource resource, IBody body) => throw new NotSupportedException();
            public Task<HttpResult> Delete(Resource resource) => throw new NotSupportedException();
        }

        // The password goes in the form body, not in the address that server and proxy logs record.
        [Fact]
        public async Task RegisterSendsThePasswordInTheBodyNotTheAddress()
        {
            var authId = Guid.NewGuid();
            // The doubled braces yield the JSON {"userid":"…"} with the id in hyphenated D form,
            // which Register must parse back into the same Guid.
            var http = new RecordingHttpClient($"{{\"userid\":\"{authId:D}\"}}");
            var api = new AuthApi(http, new Logger(new NoLog()), "AlviVelApp", new[] { "api" }, new CustomNewtonsoftSerialisation());

            var result = await api.Register(new Email("walker@example.com"), "Sausages-42");

            Assert.Equal(authId, result.Data.Value);
            Assert.DoesNotContain("Sausages-42", http.Resource.Uri.ToString());
            // The form encoding turns the '@' of the address into %40, while the password's
            // letters, digits and '-' pass through unchanged.
            Assert.Equal("username=walker%40example.com&password=Sausages-42", http.Body.Content);
        }
    }
}
