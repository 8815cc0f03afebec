/*
 * Client side of data sync. It pushes everything in the queue with the given credentials, pushes a
 * deferred package group for a user, and pulls items for a user as a read-only list inside a
 * Result.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.DataSync.Requests;
using AlviVel.Common.DataSync.Responses;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Common.DataSync
{
    public interface IClientSyncProcessor
    {
        /// <summary>
        /// Raised with response content from the service; being nullable, it may have no
        /// subscribers.
        /// </summary>
        event EventHandler<ResponseContent>? ResponseContentReceived;

        Task PushAllInQueue(IHttpAuthCredentials credentials);

        Task<Result<IReadOnlyList<T>>> Pull<T>(
            ItemRequest request, User user, IHttpAuthCredentials credentials);

        Task PushDeferred(DataPackageGroup group, User user, IHttpAuthCredentials credentials);
    }
}
