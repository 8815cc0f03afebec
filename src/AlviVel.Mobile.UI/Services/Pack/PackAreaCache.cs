/*
 * Base for pack area caches that clear themselves on messenger events. Any of four dog profile
 * statuses (create, update, create-or-update or complete), or the app pausing or going to sleep,
 * triggers Invalidate, which each subclass implements. The constructor subscribes with this
 * instance as the subscriber.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Messaging;

namespace AlviVel.Mobile.UI.Services.Pack {
    public abstract class PackAreaCache : IInvalidatableCache {
        public PackAreaCache(IMessenger messenger) {
            messenger.Subscribe<DogProfileMessage>(this, async (subscriber, message) => {
                if (message.Result is DogProfileMessage.Status.Update or DogProfileMessage.Status.CreateOrUpdate or DogProfileMessage.Status.Complete or DogProfileMessage.Status.Create) {
                    await Invalidate();
                }
            });
            messenger.Subscribe<AppLifecycleMessage>(this, async (subscriber, message) => {
                if (message.Result is AppLifecycleMessage.Status.Pause or AppLifecycleMessage.Status.Sleep) {
                    await Invalidate();
                }
            });
        }
        
        public abstract Task Invalidate();
    }
}
