/*
 * Deletes a file using Polly. Any exception from File.Delete is retried up to three more times,
 * and if every attempt fails, the caller's fallback runs instead of the exception propagating.
 */
using System;
using System.IO;
using Polly;
using AlviVel.Common.Client.Resiliency;
using AlviVel.Common.Logging;

namespace AlviVel.Common.Client.Resiliency
{
    public class ResilientFileOperations : IResilientFileOperations
    {
        private readonly ILogger _logger;

        public ResilientFileOperations(ILogger logger)
        {
            _logger = logger;
        }

        public void Delete(string filePath, Action fallback)
        {
            const int RetryCount = 3;
            // Retry(3) allows four attempts in total, with no delay between them.
            var deletePolicy = Policy
                .Handle<Exception>()
                .Retry(RetryCount);

            var fallbackPolicy = Policy
                .Handle<Exception>()
                .Fallback(fallback);

            // The fallback is the outer policy, so it only sees a failure after all retries are
            // exhausted. If the order were reversed, the first failure would trigger the fallback
            // and no retry would happen.
            var wrappedPolicy = Policy.Wrap(fallbackPolicy, deletePolicy);

            wrappedPolicy.Execute(() =>
            {
                File.Delete(filePath);
            });
        }
    }
}
