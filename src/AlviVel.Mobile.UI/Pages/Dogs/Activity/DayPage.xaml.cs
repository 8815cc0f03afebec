/*
 * Tracks whether the day activity page is on the navigation stack through a shared application
 * state flag, set when pushed and cleared when popped, and hides the dogs top section's back
 * button when the device back button leaves this page.
 */
using System.Diagnostics;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.PageModels.Dogs;
using AlviVel.Mobile.UI.PageModels.Dogs.Activity;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Core.Dependencies;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Activity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DayPage : AlviVelBasePage<DayPageModel>, INavigationPopped, INavigationPushed
    {
        private readonly IApplicationState _state;

        public DayPage(IApplicationState state)
        {
            InitializeComponent();

            _state = state;
        }
        
        public void NavigationPushed()
        {
            _state.DayViewIsVisible = true;
        }
        
        /// <summary>
        /// Declared with new, so a call through a base-class reference runs only the base version
        /// and leaves the flag set.
        /// </summary>
        public new void NavigationPopped()
        {
            base.NavigationPopped();
            _state.DayViewIsVisible = false;
        }

        protected override bool OnBackButtonPressed()
        {
            var dogsPageModel = Application.Current.GetPageFromCache<DogsTopSectionPageModel>();
            var dogsModel = dogsPageModel.GetPageModel<DogsTopSectionPageModel>();
            dogsModel.IsBackButtonVisible = false;
            
            return base.OnBackButtonPressed();
        }
    }
}
