/*
 * Hosts a Lottie running animation and, half a second after it finishes, sets the bound
 * DistanceSummaryPanelViewModel's state to SucceededFinal.
 */
using Lottie.Forms;
using AlviVel.Mobile.UI.ViewModels.Summary.TotalDistance;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Summary.Distance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DistanceSummaryPanel : ContentView
    {
        public DistanceSummaryPanel()
        {
            InitializeComponent();

            // Subscribed after InitializeComponent, which creates RunningAnimationView from the
            // XAML.
            this.RunningAnimationView.OnFinish += RunningAnimationFinished;
        }

        private async void RunningAnimationFinished(object sender, EventArgs e)
        {
            await Task.Delay(500);
            // Any other or missing binding context leaves the state unchanged.
            if (this.BindingContext is DistanceSummaryPanelViewModel viewModel)
                viewModel.State = DistancePanelState.SucceededFinal;
        }
    }
}
