/*
 * Shows a badge detail carousel and keeps the shared app state and the dogs top section's back
 * button in step with whether this page is on screen. Pushing sets the flag and shows the back
 * button. Popping or the hardware back button clears both through one shared helper. On appearing,
 * the page also re-applies the selected badge position after a short delay and lets dialogs show
 * again.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Dogs;
using AlviVel.Mobile.UI.PageModels.Dogs.Badges;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages.Dogs.Badges
{
    public partial class BadgeDetailPage : AlviVelBasePage<BadgeDetailPageModel>, INavigationPopped, INavigationPushed
    {
        private readonly IApplicationState _state;
        
        public BadgeDetailPage(IApplicationState state)
        {
            InitializeComponent();
            _state = state;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            if (BindingContext is BadgeDetailPageModel pageModel)
            {
                // Index 0 needs no correction, since the carousel starts there.
                if (pageModel.SelectedBadgeIndex != 0)
                {
                    // The wait runs off the UI thread so appearing isn't blocked; the position is
                    // then set back on the main thread because it changes a view.
                    Task.Run(async () =>
                    {
                        await Task.Delay(50); // dirty hack

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var index = pageModel.SelectedBadgeIndex;
                            
                            // Resetting to 0 first forces a real position change even if the
                            // carousel already reports the index; with index 3 it moves 0, then 3.
                            virtualisedCarouselView.Position = 0;
                            virtualisedCarouselView.Position = index;
                        });
                    });
                }
            }
            
            AlviVelApplication.SuppressDialogs = false;
        }

        public void NavigationPushed()
        {
            var dogModel = Application.Current.GetPageFromCache<DogsTopSectionPageModel>().GetPageModel<DogsTopSectionPageModel>();
            dogModel.IsBackButtonVisible = true;

            _state.BadgeDetailViewIsVisible = true;
        }

        public void NavigationPopped()
        {
            base.NavigationPopped();
            HandleNavigateBack();
        }

        protected override bool OnBackButtonPressed()
        {
            HandleNavigateBack();
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Undoes what NavigationPushed sets. It writes only false values, so calling it more than
        /// once changes nothing further.
        /// </summary>
        private void HandleNavigateBack()
        {
            var dogModel = Application.Current.GetPageFromCache<DogsTopSectionPageModel>().GetPageModel<DogsTopSectionPageModel>();
            dogModel.IsBackButtonVisible = false;

            _state.BadgeDetailViewIsVisible = false;
        }
    }
}
