/*
 * Passes a trigger to the points handler and then the badge handler for each dog the trigger
 * affects. Dogs are handled one at a time. Both handlers are required at construction and are kept
 * for the object's lifetime.
 */
namespace AlviVel.SDK.Awards
{
    using System;
    using System.Threading.Tasks;

    using AlviVel.Common.Awards;
    using AlviVel.Common.Domain;

    public class AwardsHandler
    {
        private readonly IPointsHandler _pointsHandler;
        private readonly IBadgesHandler _badgesHandler;

        public AwardsHandler(
            IPointsHandler pointsHandler,
            IBadgesHandler badgesHandler)
        {
            this._pointsHandler = pointsHandler ?? throw new ArgumentNullException(nameof(pointsHandler));
            this._badgesHandler = badgesHandler ?? throw new ArgumentNullException(nameof(badgesHandler));
        }

        public async Task HandleTrigger(
            ITrigger trigger)
        {
            if (trigger == null)
            {
                throw new ArgumentNullException(nameof(trigger));
            }
            
            // Each dog's points are fully awaited before its badges are checked. An exception from
            // either handler ends the loop, so any dogs still left are not processed.
            foreach (var dog in trigger.DogsAffected)
            {
                await this._pointsHandler.HandleTriggerForDog(trigger.TriggerType, dog);
                await this._badgesHandler.HandleTriggerForDog(trigger.TriggerType, dog);
            }
        }
    }
}
