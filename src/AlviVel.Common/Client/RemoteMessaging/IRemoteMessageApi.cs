/*
 * Fetches remote messages for a user: either the changes since a known message id, or the id of
 * the latest message, which may be absent. Both calls authenticate with a non-empty client secret
 * token.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.RemoteMessaging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;

namespace AlviVel.Common.Client.RemoteMessaging
{
    public interface IRemoteMessageApi
    {
        Task<Result<List<RemoteMessageDto>>> GetChangesSince(
            Guid userId,
            Guid lastRemoteMessageId,
            NonEmptyString clientSecretToken);

        Task<Result<Maybe<Guid>>> GetLast(Guid userId, NonEmptyString clientSecretToken);
    }
}
