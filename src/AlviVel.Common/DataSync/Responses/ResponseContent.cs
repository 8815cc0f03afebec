/*
 * Wraps the remote messages returned alongside a response. Empty builds a new instance with its
 * own empty list on each access, so adding to one Empty result never affects another. The list
 * passed in is stored and exposed by reference, so it can still change after construction.
 * HasContent reports whether it holds at least one message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NullGuard;
using AlviVel.Common.RemoteMessaging;

namespace AlviVel.Common.DataSync.Responses
{
	public class ResponseContent
	{
		private readonly List<RemoteMessageDto> _remoteMessages;

		[NotNull]
		public static ResponseContent Empty => new ResponseContent(new List<RemoteMessageDto>()) ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.DataSync.Responses.ResponseContent AlviVel.Common.DataSync.Responses.ResponseContent::Empty()' is null.");

		public ResponseContent([NotNull] List<RemoteMessageDto> remoteMessages)
		{
			_remoteMessages = remoteMessages ?? throw new ArgumentNullException(nameof(remoteMessages), $"[NullGuard] {nameof(remoteMessages)} is null.");
		}

		[NotNull]
		public List<RemoteMessageDto> RemoteMessages => _remoteMessages ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.Collections.Generic.List`1<AlviVel.Common.RemoteMessaging.RemoteMessageDto> AlviVel.Common.DataSync.Responses.ResponseContent::RemoteMessages()' is null.");

		public bool HasContent => RemoteMessages.Any();
	}
}
