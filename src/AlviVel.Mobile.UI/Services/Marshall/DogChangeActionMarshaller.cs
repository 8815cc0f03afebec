/*
 * Notifies the subscribers of dog-change actions one at a time, serving the subscriber whose page
 * model was last active first and then those whose page models are active. Only subscribers tied
 * to an active page model are wrapped in OnBegin and OnActionListCompleted. A newer Begin call
 * cancels the older one, and the older run stops before it serves its next subscriber. Errors from
 * any handler are logged instead of thrown, and OnActionListCompleted always runs at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Marshalling;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.Services.Helpers;

namespace AlviVel.Mobile.UI.Services.Marshall
{
    public class DogChangeActionMarshaller : BaseActionMarshal<Maybe.Maybe<Id<Dog>>, Task>, IDogChangeActionMarshaller
    {
        private readonly INavigationStateHelper _navigationStateHelper;
        /// <summary>
        /// Holds the token source of the newest Begin run, and is swapped under the lock below.
        /// </summary>
        private CancellationTokenSource _globalCancellationTokenSource = new CancellationTokenSource();
        private object _globalCancellationObjectLock = new object();

        public DogChangeActionMarshaller(INavigationStateHelper navigationStateHelper, ILogger logger) : base(logger)
        {
            _navigationStateHelper = navigationStateHelper;
        }

        public override async void Begin(Maybe.Maybe<Id<Dog>> dogId)
        {
            try
            {
                CancellationTokenSource newTokenSource = new CancellationTokenSource();
                CancellationToken cancellationToken = newTokenSource.Token;

                // Cancelling the old source and storing the new one as a single step means that at
                // most one run is left uncancelled when Begin is called at the same time from two
                // places.
                lock (_globalCancellationObjectLock)
                {
                    _globalCancellationTokenSource.Cancel();
                    _globalCancellationTokenSource = newTokenSource;
                }

                // Works on a copy, so removing served entries does not change Subscribers.
                // Subscriptions made during the run are not seen by it.
                List<(object, Func<Maybe.Maybe<Id<Dog>>, Task>)> subscribers = new List<(object, Func<Maybe.Maybe<Id<Dog>>, Task>)>(Subscribers);
                // The token is only checked here and is not passed to the handlers, so a cancelled
                // run still finishes the handler it is awaiting.
                while (subscribers.Any() && !cancellationToken.IsCancellationRequested)
                {
                    var sub = subscribers.FirstOrDefault(x => x.Item1 is AlviVelPageModel pageModel && pageModel == _navigationStateHelper.LastActive);
                    // FirstOrDefault returns a default tuple with both items null when nothing
                    // matches, and this test detects that case.
                    if (sub.Item1 is null && sub.Item2 is null)
                    {
                        sub = subscribers.FirstOrDefault(x => x.Item1 is AlviVelPageModel pageModel && _navigationStateHelper.CheckIfPageModelIsActive(pageModel));
                    }

                    bool inActive = true;
                    // Example: if A's page model is LastActive, B's is only active and C is not a
                    // page model, the order is A, then B, then C, and C is served without OnBegin.
                    if (sub.Item1 is null && sub.Item2 is null)
                    {
                        inActive = false;
                        sub = subscribers.First();
                    }

                    if (inActive) await OnBegin();

                    CurrentCaller = sub.Item2.Target;
                    // If a handler throws, the loop ends, the rest of the copy is skipped, and the
                    // error is logged below.
                    await sub.Item2(dogId);
                    subscribers.Remove(sub);

                    if (inActive) await OnActionListCompleted();
                    CurrentCaller = Maybe.Maybe<object>.Nothing;
                    sub = default;
                }
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e));
            }
            finally
            {
                // This runs even after a normal finish, so OnActionListCompleted can run a second
                // time after the last active subscriber's own call.
                await OnActionListCompleted();
            }
        }
    }
}
