/*
 * Passes one trigger to a points handler and then a badges handler for every dog the trigger
 * affects, awaiting each call in turn. Dogs and handlers are therefore processed one after
 * another. A failure in either handler is caught and logged, so it stops neither the other handler
 * nor the remaining dogs.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;

namespace AlviVel.Common.Awards.Awards
{
    /// <summary>
    /// TryTask treats this exception apart from all others and logs it at Info level instead of as
    /// an error.
    /// </summary>
    public class ActivityAccessorFailedException : Exception
    {
        public ActivityAccessorFailedException(string message) : base(message)
        {
        }
    }

    public class AwardsHandler
    {
        private readonly IPointsHandler _pointsHandler;
        private readonly IBadgesHandler _badgesHandler;
        private readonly ILogger _logger;

        public AwardsHandler(IPointsHandler pointsHandler, IBadgesHandler badgesHandler, ILogger logger)
        {
            _pointsHandler = pointsHandler;
            _badgesHandler = badgesHandler;
            _logger = logger;
        }

        public async Task HandleTrigger(ITrigger trigger)
        {
            var dogsAffected = trigger.DogsAffected;
            foreach (var dog in dogsAffected)
            {
                // Points always run before badges for the same dog, and a failure in points still
                // lets badges run.
                await TryTask(async () =>
                {
                    await _pointsHandler.HandleTriggerForDog(trigger.TriggerType, dog);
                }, "PointsHandler");
                await TryTask(async () =>
                {
                    await _badgesHandler.HandleTriggerForDog(trigger.TriggerType, dog);
                }, "BadgesHandler");
            }
        }

        /// <summary>
        /// Nothing is rethrown, so HandleTrigger always moves on. An
        /// ActivityAccessorFailedException is logged at Info level. Any other exception is logged
        /// as an Error whose message names the handler given in handlerName.
        /// </summary>
        private async Task TryTask(Func<Task> task, string handlerName)
        {
            try
            {
                await task();
            }
            catch (ActivityAccessorFailedException exception)
            {
                _logger.Log(LogLevel.Info, this, exception);
            }
            catch (Exception exception)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(exception, $"Error during {handlerName} execution.")));
            }
        }
    }
}
