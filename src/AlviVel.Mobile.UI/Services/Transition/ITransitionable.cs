/*
 * Exposes an optional transition manager as a Maybe, so an implementer without one returns
 * Nothing.
 */
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Services.Helpers.ViewAnimator;

namespace AlviVel.Mobile.UI.Services.Transition
{
    public interface ITransitionable
    {
        Maybe<ITransitionManager> TransitionManager { get; }
    }
}
