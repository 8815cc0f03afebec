/*
 * Builds a data trigger that shows any view while the bound view model's State equals a given
 * panel state.
 */
using AlviVel.Mobile.UI.ViewModels.Summary.TotalDistance;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Summary.Distance
{
    public partial class DistanceSummaryPanel : ContentView
    {
        private static DataTrigger VisibleWhen(DistancePanelState state)
        {
            var trigger = new DataTrigger(typeof(View))
            {
                Binding = new Binding(nameof(DistanceSummaryPanelViewModel.State)),
                Value = state
            };
            // When State stops matching, the trigger undoes this setter, so IsVisible returns to
            // the view's own value.
            trigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            return trigger;
        }
    }
}
