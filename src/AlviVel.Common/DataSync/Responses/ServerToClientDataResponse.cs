/*
 * Response carrying a list of items of type T sent from server to client, with the success flag
 * supplied by the caller rather than fixed. A null list is rejected in the constructor with
 * ArgumentNullException; an empty list is allowed and stored as given.
 */
using System;
using System.Collections.Generic;
using NullGuard;
using AlviVel.Common.Serialisation;
using Newtonsoft.Json;

namespace AlviVel.Common.DataSync.Responses
{
	[TypeQualifierAlias("ServerToClientDataResponse")]
	public class ServerToClientDataResponse<T> : Response, IResponse<T>
	{
		private readonly IReadOnlyList<T> _data;

		[JsonConstructor]
		public ServerToClientDataResponse([NotNull] IReadOnlyList<T> data, bool success) : base(success)
		{
			_data = data ?? throw new ArgumentNullException(nameof(data), $"[NullGuard] {nameof(data)} is null.");
		}

		[NotNull]
		public IReadOnlyList<T> Data => _data ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.Collections.Generic.IReadOnlyList`1<T> AlviVel.Common.DataSync.Responses.ServerToClientDataResponse`1::Data()' is null.");
	}
}
