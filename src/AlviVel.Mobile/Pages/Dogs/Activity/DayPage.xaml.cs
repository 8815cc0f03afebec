/*
 * Code-behind for the day activity page: it sets the title and icon, enlarges and shifts the goal
 * circle on iOS, and keeps DayViewIsVisible in the application state in step with navigation,
 * which DayPageModel checks before reacting to dog selection. Pressing back hides the top
 * section's back button before the default handling runs.
 */
namespace AlviVel.Mobile.Pages.Dogs.Activity
{
    using MR.Gestures;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using AlviVel.Mobile.IoC;
    using AlviVel.Mobile.PageModels.Dogs;
    using AlviVel.Mobile.Services.State;
    using AlviVel.Mobile.Utilities;
    using AlviVel.Xamvvm.Core;
    using AlviVel.Xamvvm.Forms;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DayPage : AlviVelBasePage<PageModels.Dogs.Activity.DayPageModel>, INavigationPopped, INavigationPushed
    {
        private readonly IApplicationState _state;

        public DayPage() : this(AlviVelIoC.Resolve<IApplicationState>())
        {
        }

        public DayPage(IApplicationState state)
        {
            InitializeComponent();

            Title = "Dogs";
            Icon = (FileImageSource)"tabDog.png";

            if (PlatformHelper.IsIOS)
            {
                // On iOS the goal circle grows by 5 in each dimension and moves up by 7.
                DayActivityGoalCircle.HeightRequest = DayActivityGoalCircle.HeightRequest + 5;
                DayActivityGoalCircle.WidthRequest = DayActivityGoalCircle.WidthRequest + 5;
                DayActivityGoalCircle.TranslationY = -7;
            }
           
            _state = state;
        }

        private void AlviVelPawButtonTapped(object sender, TapEventArgs e)
        {
            ToggleSideMenu();
        }

        public void NavigationPushed()
        {
            // Lets the page model react to dog selection while this page is shown.
            _state.DayViewIsVisible = true;
        }

        public void NavigationPopped()
        {
            base.NavigationPopped();
            _state.DayViewIsVisible = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // The top section page is taken from the page cache and its back button hidden before
            // the default back handling.
            var topSection = Xamarin.Forms.Application.Current.GetPageFromCache<TopSectionPageModel>().GetPageModel<TopSectionPageModel>();
            topSection.IsBackButtonVisible = false;

            return base.OnBackButtonPressed();
        }
    }
}
