/*
 * Xamarin.Forms page for a badge detail carousel that keeps a shared visibility flag and the top
 * section's back button in step with its navigation. On appearing it re-applies the page model's
 * selected badge index to the carousel after a short delay, on the main thread. Being pushed turns
 * the flag and back button on; a pop or a hardware back press turns them off through one shared
 * helper.
 */
using System.Threading.Tasks;

using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs;
using AlviVel.Mobile.PageModels.Dogs.Badges;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Views.Badges;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;

namespace AlviVel.Mobile.Pages.Dogs.Badges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BadgeDetailPage : AlviVelBasePage<BadgeDetailPageModel>, INavigationPopped, INavigationPushed
    {
        /// <summary>
        /// Shared application state whose badge-detail flag this page sets and clears.
        /// </summary>
        readonly IApplicationState _state;
        
        public BadgeDetailPage() : this(AlviVelIoC.Resolve<IApplicationState>())
        {
        }

        public BadgeDetailPage(IApplicationState state)
        {
            InitializeComponent();

            _state = state;
        }

        protected override void OnAppearing()
        {
            // resetting the position to animate to the correct item
            base.OnAppearing();
            
            // Index 0 is skipped because setting the position to 0 and then 0 again would change
            // nothing.
            if (BindingContext is BadgeDetailPageModel pageModel && pageModel.SelectedBadgeIndex != 0)
            {
                Task.Run(async () =>
                {
                    await Task.Delay(50);

                    Device.BeginInvokeOnMainThread(() => 
                    {
                        var index = pageModel.SelectedBadgeIndex;
                        // Going through 0 first forces a real change, so a carousel already at
                        // index 3 still moves back to 3.
                        virtualisedCarouselView.Position = 0;
                        virtualisedCarouselView.Position = index;
                    });
                });
            }

            AlviVelApplication.SuppressDialogs = false;           
        }

        public void NavigationPushed()
        {
            var currentDogModel = Application.Current.GetPageFromCache<TopSectionPageModel>().GetPageModel();
            currentDogModel.IsBackButtonVisible = true;

            _state.BadgeDetailViewIsVisible = true;
        }
            
        public void NavigationPopped()
        {
            base.NavigationPopped();

            // A pop and a back press both clear the same values, so running this twice leaves the
            // same result.
            HandleNavigateBack();
        }

        protected override bool OnBackButtonPressed()
        {
            HandleNavigateBack();

            return base.OnBackButtonPressed();
        }
        
        void HandleNavigateBack()
        {
            var currentDogModel = Application.Current.GetPageFromCache<TopSectionPageModel>().GetPageModel();
            currentDogModel.IsBackButtonVisible = false;

            _state.BadgeDetailViewIsVisible = false;
        }
    }
}
