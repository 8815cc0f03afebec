/*
 * Shows a weight detail page that keeps two pieces of shared state in step with its own
 * visibility: the back button on the cached dogs top-section page model, and the application
 * state's weight-detail flag. Being pushed turns both on. Being popped or left by hardware back
 * turns both off, with the flag cleared through one helper.
 */
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Dogs;
using AlviVel.Mobile.UI.PageModels.Dogs.Weight;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Weight
{
    public partial class DetailPage : AlviVelBasePage<DetailPageModel>, INavigationPopped, INavigationPushed
    {
        private readonly IApplicationState _state;

        /// <summary>
        /// Resolves the state service statically and chains to the injecting constructor, so either
        /// way of creating the page sets _state.
        /// </summary>
        public DetailPage() : this(StaticServiceProvider.GetRequiredService<IApplicationState>())
        {
        }

        public DetailPage(IApplicationState state)
        {
            this.InitializeComponent();

            _state = state;
        }

        public void NavigationPushed()
        {
            Application.Current.GetPageFromCache<DogsTopSectionPageModel>().GetPageModel()
                .IsBackButtonVisible = true;
            // Set on push and cleared on either exit.
            _state.WeightDetailViewIsVisible = true;
        }

        public void NavigationPopped()
        {
            base.NavigationPopped();
            Application.Current.GetPageFromCache<DogsTopSectionPageModel>().GetPageModel()
                .IsBackButtonVisible = false;
            HandleNavigateBack();
        }

        /// <summary>
        /// Hardware back hides the shared top-section back button here, as a popped navigation
        /// does, so the two exits leave the shell in the same state.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Application.Current.GetPageFromCache<DogsTopSectionPageModel>().GetPageModel()
                .IsBackButtonVisible = false;


            HandleNavigateBack();
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Both exit paths call this one helper, so they clear the same flag.
        /// </summary>
        private void HandleNavigateBack()
        {
            _state.WeightDetailViewIsVisible = false;
        }
    }
}
