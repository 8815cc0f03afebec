/*
 * Generic base for award strategies: subclasses produce a T for a dog and target, and the trigger
 * flags decide the responses.
 */
using System.Threading.Tasks;
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Typing;

namespace AlviVel.SDK.Awards.Strategies
{
    public abstract class AwardedStrategy<T>
    {
        private readonly TriggerType _triggers;

        public abstract Task<T> Calculate(Dog dog, RuntimeTypedObject target);

        protected AwardedStrategy(TriggerType triggers)
        {
            _triggers = triggers;
        }

        public bool RespondsToTrigger(TriggerType triggerType)
        {
            // HasFlag is true only when every bit of triggerType is also set in _triggers.
            return _triggers.HasFlag(triggerType);
        }
    }
}
