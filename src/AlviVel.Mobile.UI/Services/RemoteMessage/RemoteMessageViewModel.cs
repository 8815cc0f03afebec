/*
 * Gives remote message view models an untyped entry point. A caller holding only the base
 * RemoteMessageData can start initialisation, and the generic subclass narrows it to its own data
 * type.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.RemoteMessaging.Data;
using AlviVel.Mobile.UI.ViewModels;

namespace AlviVel.Mobile.UI.Services.RemoteMessage
{
    public abstract class RemoteMessageViewModel : ViewModel
    {
        public abstract Task InitialiseUntyped(RemoteMessageData data);

        /// <summary>
        /// By default every view model counts as valid. Subclasses override this to reject data
        /// after initialisation.
        /// </summary>
        public virtual Task<bool> IsValid() => Task.FromResult(true);
    }

    public abstract class RemoteMessageViewModel<T> : RemoteMessageViewModel where T : RemoteMessageData
    {

        protected abstract Task Initialise(T data);

        public override async Task InitialiseUntyped(RemoteMessageData data)
        {
            // This is a hard cast, so data that is not a T throws InvalidCastException before
            // Initialise runs.
            var typedData = (T)data;
            await Initialise(typedData);
        }
    }
}
