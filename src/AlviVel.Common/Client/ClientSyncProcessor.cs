/*
 * Sends queued upload packages to the data API and pulls items from it. PushDeferred stores a
 * package in the upload queue and then starts PushAllInQueue in the background. PushAllInQueue
 * walks the queue and sends each front package through InnerPush, which wraps it in a message
 * stamped with the current time and version. Successful responses with content are raised through
 * ResponseContentReceived. Pull skips the queue, sends one request directly and turns the API
 * result into either a list or an error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Async;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Collections.Queue;
using AlviVel.Common.DataSync;
using AlviVel.Common.DataSync.Requests;
using AlviVel.Common.DataSync.Responses;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Domain;
using AlviVel.Common.Extensions;
using AlviVel.Common.Locking;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Time;
using ObjectExtensions = AlviVel.Common.Shared.Extensions.ObjectExtensions;

namespace AlviVel.Common.Client
{
    public class ClientSyncProcessor : IClientSyncProcessor
    {
        /// <summary>
        /// Raised from PushAllInQueue only when a push succeeded and its response reports content;
        /// the sender is this processor.
        /// </summary>
        public event EventHandler<ResponseContent> ResponseContentReceived;

        private readonly ISerialisation _serialiser;
        private readonly ITimeNow _timeNow;
        private readonly IDataApi _api;
        private readonly ILogger _logger;
        private readonly DataSyncVersion _dataSyncVersion;
        private readonly IQueue<UploadPackage> _uploadQueue;

        /// <summary>
        /// Static, so one lock guards the push loop across every ClientSyncProcessor instance, not
        /// just this one.
        /// </summary>
        private static readonly ActionLock PushAllInQueueActionLock = new ActionLock();

        public ClientSyncProcessor(IQueue<UploadPackage> uploadQueue, ISerialisation serialiser, ITimeNow timeNow, IDataApi api, ILogger logger, DataSyncVersion dataSyncVersion)
        {
            if (uploadQueue == null) throw new ArgumentNullException(nameof(uploadQueue), "[NullGuard] uploadQueue is null.");

            if (serialiser == null) throw new ArgumentNullException(nameof(serialiser), "[NullGuard] serialiser is null.");

            if (timeNow == null) throw new ArgumentNullException(nameof(timeNow), "[NullGuard] timeNow is null.");

            if (api == null) throw new ArgumentNullException(nameof(api), "[NullGuard] api is null.");

            if (logger == null) throw new ArgumentNullException(nameof(logger), "[NullGuard] logger is null.");

            if (dataSyncVersion == null) throw new ArgumentNullException(nameof(dataSyncVersion), "[NullGuard] dataSyncVersion is null.");

            _logger = logger;
            _dataSyncVersion = dataSyncVersion;
            _serialiser = serialiser;
            _timeNow = timeNow;
            _api = api;
            _uploadQueue = uploadQueue;
        }

        public async Task PushAllInQueue(IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials), "[NullGuard] credentials is null.");

            await PushAllInQueueActionLock.TriggerIfNoneWaiting(async () =>
            {
                // The count is read once, so a run makes at most that many attempts and failures
                // moved to the back are not retried in the same run. Example: three queued
                // packages that all fail are each sent once and rotated, and the loop ends after
                // three iterations.
                var count = await _uploadQueue.Count();
                for (var i = 0; i < count; i++)
                {
                    var nextPackage = await _uploadQueue.Peek(); // Peek the item first so we don't lose it if the connection closes while attempting transmit
                    // The queue may have been emptied since the count was taken, so an empty peek
                    // ends the run early.
                    if (!nextPackage.HasValue) break;

                    var package = nextPackage.Value;
                    var pushResponse = await InnerPush(package, credentials);

                    // The && short-circuit means Data is only read once Succeeded is true.
                    if (pushResponse.Succeeded && pushResponse.Data.Value.HasContent)
                        ResponseContentReceived?.Invoke(this, pushResponse.Data.Value);

                    // The package is only removed or rotated if it is still at the front; if the
                    // queue changed during the network call, it stays where it is, so a different
                    // package is not dequeued by mistake.
                    if (await _uploadQueue.IsFront(package))
                    {
                        if (pushResponse.Succeeded)
                        {
                            await _uploadQueue.Dequeue();
                        }
                        else
                        {
                            // A failed package goes to the back, so later packages get tried in
                            // this run.
                            await _uploadQueue.FrontToBack();
                        }

                        package = null;
                        pushResponse = null;
                    }
                }
            });
        }

        /// <summary>
        /// Builds the message from the package's group and user id, the current UTC time and this
        /// processor's sync version, logs it at debug level and returns the API result unchanged.
        /// </summary>
        private async Task<Result<ResponseContent>> InnerPush(UploadPackage uploadPackage, IHttpAuthCredentials credentials)
        {
            var clientToServiceMessage = ClientToServiceMessage.Create(
                uploadPackage.DataPackageGroup,
                uploadPackage.UserId,
                _timeNow.UtcNow,
                _dataSyncVersion
                );

            _logger.Log(LogEntry.Debug(this, LogData.Create("Sending OccurrenceRecords", clientToServiceMessage)));

            return await _api.DataPush(clientToServiceMessage, credentials);
        }

        public async Task PushDeferred(DataPackageGroup group, User user, IHttpAuthCredentials credentials)
        {
            if (group == null) throw new ArgumentNullException(nameof(group), "[NullGuard] group is null.");

            if (user == null) throw new ArgumentNullException(nameof(user), "[NullGuard] user is null.");

            if (credentials == null) throw new ArgumentNullException(nameof(credentials), "[NullGuard] credentials is null.");

            _logger.Log(LogEntry.Debug(this, LogData.Create("Pushing Asynchronously", group, user)));

            // Enqueued before the push starts, so the package stays queued if the send fails;
            // PushAllInQueue only dequeues it after a successful send.
            await _uploadQueue.Enqueue(new UploadPackage(user, group));

            // Captures the caller's credentials, which the background run then uses for every
            // package it sends, not only this one.
            Task PushAllInQueueTask() => PushAllInQueue(credentials);

            await new BackgroundTasks(_logger).StartInBackground(PushAllInQueueTask, "PushDeferred");
        }

        public async Task<Result<IReadOnlyList<T>>> Pull<T>(ItemRequest request, User user, IHttpAuthCredentials credentials)
        {
            if (request == null) throw new ArgumentNullException(nameof(request), "[NullGuard] request is null.");

            if (user == null) throw new ArgumentNullException(nameof(user), "[NullGuard] user is null.");

            if (credentials == null) throw new ArgumentNullException(nameof(credentials), "[NullGuard] credentials is null.");

            // The single request is wrapped in a one-item list so it goes through the same
            // DataPackageGroup serialisation as pushed data.
            var clientToServiceMessage = ClientToServiceMessage.Create(
                DataPackageGroup.FromMultiple(ObjectExtensions.ToSingleItemList(request), _serialiser),
                user.Id,
                _timeNow.UtcNow,
                _dataSyncVersion
                );

            var result = await _api.DataPull<T>(clientToServiceMessage, credentials);

            // A failure carries the API's error across, and a success exposes the response's Data
            // list.
            return (result.Failed ?
                new Result<IReadOnlyList<T>>(result.Error.Value) :
                new Result<IReadOnlyList<T>>(result.Data.Value.Data)) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Shared.Monad.Result`1<System.Collections.Generic.IReadOnlyList`1<T>>> AlviVel.Common.Client.ClientSyncProcessor::Pull(AlviVel.Common.DataSync.Requests.ItemRequest,AlviVel.Common.Domain.User,AlviVel.Common.Client.Auth.IHttpAuthCredentials)' is null.");
        }
    }
}
