/*
 * Wraps the RequestInfo being acknowledged; Newtonsoft rebuilds it through the marked constructor,
 * which requires a non-null request.
 */
using Newtonsoft.Json;
using NullGuard;

namespace AlviVel.Common.Support.DataTransfer
{
	public class Acknowledge
	{
		private readonly RequestInfo requestInfo;

		[JsonConstructor]
		public Acknowledge([NotNull] RequestInfo requestInfo)
		{
			this.requestInfo = requestInfo;
		}

		[NotNull]
		public RequestInfo RequestInfo => requestInfo;
	}
}
