/*
 * Contract for view transitions: in and out delegates, plus default in and out methods that take
 * the views to show or hide.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Helpers.ViewAnimator
{
    public interface ITransitionManager
    {
        Func<Task> TransitionIn { get; }
        Func<Task> TransitionOut { get; }

        Task DefaultTranstionIn(params View[] viewsToShow);

        Task DefaultTransitionOut(params View[] viewsToHide);
    }
}
