/*
 * Shows the back button on the cached dogs top-section page while this walk page is on the stack,
 * and hides it again when the page is popped or the back button is pressed.
 */
using AlviVel.Mobile.UI.PageModels.Dogs;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Location.Walks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalkPage : AlviVelBasePage<WalkPageModel>, Xamvvm.Core.INavigationPushed, Xamvvm.Core.INavigationPopped
    {
        public WalkPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs when the page is pushed.
        /// </summary>
        public void NavigationPushed()
        {
            Application.Current
                .GetPageFromCache<DogsTopSectionPageModel>()
                .GetPageModel<DogsTopSectionPageModel>()
                    .IsBackButtonVisible = true;
        }

        public void NavigationPopped()
        {
            base.NavigationPopped();
            // The back-button path and the pop path can both run for one exit; setting the flag to
            // false twice does no harm.
            HandleNavigateBack();
        }

        protected override bool OnBackButtonPressed()
        {
            HandleNavigateBack();
            // The flag is cleared before the base handler decides the back press.
            return base.OnBackButtonPressed();
        }

        private void HandleNavigateBack()
        {
            Application.Current
                .GetPageFromCache<DogsTopSectionPageModel>()
                .GetPageModel<DogsTopSectionPageModel>()
                    .IsBackButtonVisible = false;
        }
    }
}
