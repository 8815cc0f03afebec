/*
 * Base for award calculations that produce a result of type T for a dog and a target value, and
 * that run only on the trigger types given at construction.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Typing;

namespace AlviVel.Common.Awards.Awards.Strategies
{
    public abstract class AwardedStrategy<T>
    {
        private readonly TriggerType _triggers;

        public abstract Task<T> Calculate(Dog dog, RuntimeTypedObject target);

        protected AwardedStrategy(TriggerType triggers)
        {
            _triggers = triggers;
        }

        /// <summary>
        /// HasFlag is true only when every bit of the given trigger is set in the configured flags,
        /// so a strategy can respond to several combined triggers.
        /// </summary>
        public bool RespondsToTrigger(TriggerType triggerType)
        {
            return _triggers.HasFlag(triggerType);
        }
    }
}
