/*
 * Lets incoming notification data through only for an authenticated user: Handle runs the
 * subclass's PerformAuthorisedHandleAction only when the user context holds an AuthId. Otherwise
 * it drops the data without logging or raising an error.
 */
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.RemoteMessaging;
using AlviVel.Common.State;

namespace AlviVel.Mobile.UI.Services.Notification.Handlers
{
    public abstract class BasePushNotificationHandler<T> : IExternalNotificationHandler<T>
    {
        protected ILogger _logger;

        private readonly IApplicationUserContext _applicationUserContext;
        
        public BasePushNotificationHandler(ILogger logger,
                                           IApplicationUserContext applicationUserContext)
        {
            var tempLogger = logger;
            var tempApplicationUserContext = applicationUserContext;
            _logger = tempLogger;
            _applicationUserContext = tempApplicationUserContext;
        }
        
        public virtual async Task Handle(T data)
        {
            // An override of Handle that skips this check would run the authorised action for a
            // signed-out user.
            if (!_applicationUserContext.AuthId.HasValue)
            {
                return;
            }

            await PerformAuthorisedHandleAction(data);
        }

        protected abstract Task PerformAuthorisedHandleAction(T data);
    }
}
