using Lottie.Forms;
using AlviVel.Mobile.UI.ViewModels.Summary.TotalDistance;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Summary.Distance
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DistanceSummaryPanel : ContentView
    {
        public DistanceSummaryPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sections share one Grid cell, overlapping.
        /// </summary>
        private void InitializeComponent()
        {
            distanceSummaryPanel = this;

            RunningAnimationView = new AnimationView();

            var distanceLabel = new Label();
            distanceLabel.SetBinding(Label.TextProperty, nameof(DistanceSummaryPanelViewModel.RoundedDistance));

            var unitLabel = new Label();
            unitLabel.SetBinding(Label.TextProperty, nameof(DistanceSummaryPanelViewModel.DistanceUnitName));

            var distanceContent = new StackLayout { IsVisible = false };
            distanceContent.Children.Add(RunningAnimationView);
            distanceContent.Children.Add(distanceLabel);
            distanceContent.Children.Add(unitLabel);
            distanceContent.Triggers.Add(VisibleWhen(DistancePanelState.Distance));

            var needAlviVelButton = new Button();
            needAlviVelButton.SetBinding(Button.CommandProperty, nameof(DistanceSummaryPanelViewModel.GetAAlviVelCommand));

            var needAlviVelContent = new StackLayout { IsVisible = false };
            needAlviVelContent.Children.Add(needAlviVelButton);
            needAlviVelContent.Triggers.Add(VisibleWhen(DistancePanelState.NeedAlviVel));

            var completeButton = new Button();
            completeButton.SetBinding(Button.CommandProperty, nameof(DistanceSummaryPanelViewModel.GetAAlviVelCommand));

            var completeContent = new StackLayout { IsVisible = false };
            completeContent.Children.Add(completeButton);
            completeContent.Triggers.Add(VisibleWhen(DistancePanelState.Complete));

            MainGrid = new Grid();
            MainGrid.Children.Add(distanceContent);
            MainGrid.Children.Add(needAlviVelContent);
            MainGrid.Children.Add(completeContent);

            Content = MainGrid;
        }

        private static DataTrigger VisibleWhen(DistancePanelState state)
        {
            var trigger = new DataTrigger(typeof(View))
            {
                Binding = new Binding(nameof(DistanceSummaryPanelViewModel.State)),
                Value = state
            };
            // Each section starts hidden and is shown only while State equals this trigger's
            // value; when State changes away, the trigger reverts IsVisible to false, so at most
            // one section shows.
            trigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            return trigger;
        }
    }
}
