using Android.Content;
using AndroidX.Fragment.App;
using AlviVel.Mobile.UI.PageModels;
using Xamarin.Forms.Platform.Android.AppCompat;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace AlviVel.Mobile.Droid.Renderers
{
    public class AnimationNavigationRenderer : NavigationPageRenderer
    {
        public AnimationNavigationRenderer(Context context) : base(context)
        { }

        /// <summary>
        /// Pages whose binding context is not a AlviVelPageModel, or whose model turns the flag
        /// off, keep the default transition.
        /// </summary>
        protected override void SetupPageTransition(FragmentTransaction transaction, bool isPush)
        {
            // Note that `UseNavigationAnimation` is a custom property we've added ourselves

            var pageViewModel = Element.CurrentPage.BindingContext as AlviVelPageModel;
            if (pageViewModel != null && pageViewModel.UseNavigationAnimation)
            {
                // Get a reference to resources
                var enter = Resource.Animation.animationSlideInLeft;
                var exit = Resource.Animation.animationSlideOutLeft;
                var popEnter = Resource.Animation.animationSlideInRight;
                var popExit = Resource.Animation.animationSlideOutRight;

                if (isPush)
                {
                    transaction.SetCustomAnimations(enter, exit, popEnter, popExit);
                }
                else
                {
                    // On pop the enter/exit pair and the pop pair swap places, so going back plays
                    // the reverse of the push animation.
                    transaction.SetCustomAnimations(popEnter, popExit, enter, exit);
                }
            }
        }
    }
}
