/*
 * Deletes a file with up to three retries on any exception. If every attempt fails, the caller's
 * fallback runs instead of the exception propagating.
 */
using System;
using System.IO;
using Polly;
using Polly.Wrap;

// ReSharper disable once CheckNamespace
namespace AlviVel.Mobile.Client.Resiliency
{
	public class ResilientFileOperations : IResilientFileOperations
	{
		public void Delete(string filePath, Action fallback)
		{
			// https://github.com/App-vNext/Polly/wiki/Resilience-policies

			var retryPolicy = Policy.Handle<Exception>()
				.Retry(3);
			var fallbackPolicy = Policy.Handle<Exception>()
				.Fallback(fallback);

			// The fallback is the outer policy, so it runs only after the retries are exhausted.
			PolicyWrap wrap = Policy.Wrap(fallbackPolicy, retryPolicy);

			wrap.Execute(() => File.Delete(filePath));
		}
	}
}
