/*
 * Shows remote messages one at a time as modal pages. Process adds messages to a first-in,
 * first-out queue and starts showing only when no message is already in progress. Each later
 * message is shown when the current application raises ModalPopped. ShowNextMessage converts a
 * dequeued message to a page, pushes it and records its id as LastHandledRemoteMessageId. A
 * message that converts to no page is recorded and skipped at once.
 */
using AlviVel.Common.Logging;
using AlviVel.Common.RemoteMessaging;
using AlviVel.Maybe;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.CurrentApplication;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.RemoteMessage.Modal
{
    public class RemoteMessageProcessor : IRemoteMessageProcessor
    {
        private readonly IApplicationState _applicationState;
        private readonly Queue<RemoteMessageDto> _processQueue = new Queue<RemoteMessageDto>();
        private readonly IRemoteMessageToPageConverter _remoteMessageToPageConverter;
        private readonly ICurrentApplication _currentApplication;
        private readonly ILogger _logger;
        private readonly IModalService _modalService;
        /// <summary>
        /// Set when a message is dequeued; cleared only when ShowNextMessage finds the queue empty
        /// or catches an exception, which stops Process starting a second chain while a modal is
        /// up.
        /// </summary>
        private bool _isAlreadyInProcess;

        public RemoteMessageProcessor(
            IApplicationState applicationState,
            IRemoteMessageToPageConverter remoteMessageToPageConverter,
            ICurrentApplication currentApplication,
            ILogger logger,
            IModalService modalService)
        {
            _applicationState = applicationState;
            _remoteMessageToPageConverter = remoteMessageToPageConverter;
            _currentApplication = currentApplication;
            _logger = logger;
            _modalService = modalService;

            // Any modal pop advances the queue; when the queue is empty this just clears the
            // in-process flag.
            _currentApplication.ModalPopped +=
                async (s, e) => { await ShowNextMessage(); };
        }

        public async Task Process(IEnumerable<RemoteMessageDto> unhandledRemoteMessages)
        {
            foreach (var remoteMessage in unhandledRemoteMessages)
            {
                _processQueue.Enqueue(remoteMessage);
            }

            // Example: while one message's modal is showing, a call with two messages only
            // enqueues them, and they appear after the next two pops.
            if (!_isAlreadyInProcess && _processQueue.Count > 0)
            {
                await ShowNextMessage();
            }
        }

        private async Task ShowNextMessage()
        {
            try
            {
                if (_processQueue.Count > 0)
                {
                    _isAlreadyInProcess = true;
                    // Dequeued before conversion, so a message whose conversion or push throws is
                    // lost from the queue and its id is not recorded.
                    var currentRemoteMessage = _processQueue.Dequeue();
                    
                    var pageToShowMaybe = await _remoteMessageToPageConverter.Convert(currentRemoteMessage);
                    if(pageToShowMaybe.IsSomething())
                    {
                        await _modalService.Push(pageToShowMaybe.Value, true);
                    }
                    else
                    {
                        _applicationState.LastHandledRemoteMessageId = currentRemoteMessage.Id;
                        // No page to wait for, so recursion moves straight to the next message; on
                        // an empty queue it clears the flag.
                        await ShowNextMessage();
                        return;
                    }

                    // Recorded after the push, or on skip before moving on, so a message that throws
                    // before this point does not advance the last handled id.
                    _applicationState.LastHandledRemoteMessageId = currentRemoteMessage.Id;
                }
                else
                {
                    _isAlreadyInProcess = false;
                }
            }
            catch (System.Exception ex)
            {
                // Cleared so a later Process call can start again; messages still queued wait for
                // that call or the next modal pop.
                _isAlreadyInProcess = false;
                _logger.Log(LogEntry.Error(this, 
                    LogData.Create(ex)));
            }
        }
    }
}
