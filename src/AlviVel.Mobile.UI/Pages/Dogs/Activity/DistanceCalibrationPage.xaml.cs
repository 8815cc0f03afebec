/*
 * Xamarin.Forms page that, on the hardware back button, runs its page model's back command if that
 * command allows it, then applies the default back handling.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Activity
{
    using PageModels.Dogs.Activity;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DistanceCalibrationPage : AlviVelBasePage<DistanceCalibrationPageModel>
    {
        public DistanceCalibrationPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // If the BindingContext is not a DistanceCalibrationPageModel, this yields null and
            // the command is skipped.
            var backButtonCommand = (BindingContext as DistanceCalibrationPageModel)?.BackButtonPressCommand;
            if (backButtonCommand != null && backButtonCommand.CanExecute(null))
            {
                backButtonCommand.Execute(null);
            }

            // The base result is returned even after the command runs, so the command does not
            // replace the default back behaviour.
            return base.OnBackButtonPressed();
        }
    }
}
