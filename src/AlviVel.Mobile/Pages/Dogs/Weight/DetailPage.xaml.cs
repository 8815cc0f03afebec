/*
 * Shows a dog weight detail page and keeps app-wide state in step with whether it is on screen.
 * Being pushed shows the cached top section's back button and sets the weight detail flag in the
 * application state. Popping or the hardware back button hides that button and clears the flag
 * through HandleNavigateBack. While the page is shown, date picker selections go to the page
 * model's command.
 */
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.PageModels.Dogs;
using AlviVel.Mobile.PageModels.Dogs.Weight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using AlviVel.Mobile.IoC;

namespace AlviVel.Mobile.Pages.Dogs.Weight
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailPage : AlviVelBasePage<DetailPageModel>, INavigationPopped, INavigationPushed
    {
        private readonly IApplicationState _state;
        private readonly IMessenger _messenger;

        /// <summary>
        /// Resolves both dependencies from the container, so the page can be built without
        /// arguments.
        /// </summary>
        public DetailPage() : this(AlviVelIoC.Resolve<IApplicationState>(), AlviVelIoC.Resolve<IMessenger>())
        {
        }

        public DetailPage(IApplicationState state, IMessenger messenger)
        {
            InitializeComponent();
            _state = state;
            _messenger = messenger;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler is added on appearing and removed on disappearing, so repeated
            // appearances never stack duplicate handlers.
            datePicker.DateSelected += HandleDateSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            datePicker.DateSelected -= HandleDateSelected;
        }

        public void NavigationPushed()
        {
            Application.Current.GetPageFromCache<TopSectionPageModel>().GetPageModel().IsBackButtonVisible = true;
            _state.WeightDetailViewIsVisible = true;
        }

        public void NavigationPopped()
        {
            base.NavigationPopped();
            Application.Current.GetPageFromCache<TopSectionPageModel>().GetPageModel().IsBackButtonVisible = false;
            HandleNavigateBack();
        }

        protected override bool OnBackButtonPressed()
        {
            // The hardware back button hides the shared back button here, as a pop through
            // NavigationPopped does.
            Application.Current.GetPageFromCache<TopSectionPageModel>().GetPageModel().IsBackButtonVisible = false;
            HandleNavigateBack();
            return base.OnBackButtonPressed();
        }

        private void HandleNavigateBack()
        {
            _state.WeightDetailViewIsVisible = false;
        }

        private void HandleDateSelected(object sender, DateChangedEventArgs args)
        {
            // If the binding context is not a DetailPageModel, including null, the selection is
            // ignored.
            if (BindingContext is DetailPageModel pageModel)
            {
                pageModel.DatePickerChangedCommand.Execute(args.NewDate);
            }
        }
    }
}
