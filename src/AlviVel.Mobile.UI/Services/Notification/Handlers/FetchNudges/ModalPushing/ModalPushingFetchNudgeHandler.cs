using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Facade;
using AlviVel.Common.Logging;
using AlviVel.Common.State;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Services.Notification.InApp;

namespace AlviVel.Mobile.UI.Services.Notification.Handlers.FetchNudges.ModalPushing {
    /// <summary>
    /// Attempts to do a fetch at the direction of a external notification.
    /// </summary>
    public class ModalPushingFetchNudgeHandler : BasePushNotificationHandler<List<Guid>>, IFetchNudgeHandler {
        private readonly ICurrentNudgeService _currentNudgeService;

        /// <summary>
        /// Used to push fetch page modal
        /// </summary>
        protected readonly IFetchNudgeModalPusher _fetchModalPusher;

        /// <summary>
        /// Used to get the dog corresponding to the notification id
        /// </summary>
        protected readonly IRepositoryFacade<Dog> _dogRepositoryFacade;


        public ModalPushingFetchNudgeHandler(ILogger logger, IApplicationUserContext applicationUserContext,
            IFetchNudgeModalPusher fetchModalPusher, IRepositoryFacade<Dog> dogRepositoryFacade,
            ICurrentNudgeService currentNudgeService) : base(logger, applicationUserContext) {
            _currentNudgeService = currentNudgeService;
            _fetchModalPusher = fetchModalPusher;
            _dogRepositoryFacade = dogRepositoryFacade;
        }
        
        /// <summary>
        /// Attempt to open the fetch modal in response to a push notification.
        /// </summary>
        protected override async Task PerformAuthorisedHandleAction(List<Guid> ids) {
            if (ids == null) {
                return;
            }
            // Only the first id is used; an empty list yields Guid.Empty, which the lookup then
            // treats like any other id that matches no dog of this user.
            var maybeDog = await GetDog(ids.FirstOrDefault());
            // The modal is pushed only when the dog is found and no other nudge is in progress, so
            // repeated notifications do not stack several fetch pages.
            if (maybeDog.HasValue && !_currentNudgeService.Busy) {
                // Subscribing before the push marks the nudge service as taken for this nudge.
                _currentNudgeService.Subscribe();
                _fetchModalPusher.PushFetchNudge(maybeDog.Value);
            }
        }

        /// <summary>
        /// Returns Nothing and logs a warning when the id does not resolve to a dog of the current
        /// user.
        /// </summary>
        private async Task<Maybe<Dog>> GetDog(Guid id) {
            var dog = await _dogRepositoryFacade.GetById(id);
            if (dog.HasValue) return dog;
            _logger.Log(LogEntry.Warn(this,
                LogData.Create("Dog Id is not attached to current user.")));
            return Maybe<Dog>.Nothing;
        }
    }
}
