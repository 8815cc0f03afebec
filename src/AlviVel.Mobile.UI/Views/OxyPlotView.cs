/*
 * Cross-platform view exposing an OxyPlot PlotModel as a two-way bindable property and relaying
 * redraw requests to an assigned handler.
 */
using OxyPlot;
using System;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views
{
    public class OxyPlotView : View
    {
        public static readonly BindableProperty ModelProperty =
            BindableProperty.Create("Model", typeof(PlotModel), typeof(OxyPlotView), null, BindingMode.TwoWay);
        public PlotModel Model
        {
            get { return (PlotModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public EventHandler OnInvalidateDisplay;

        public void InvalidateDisplay()
        {
            // Sends null event args; with no handler assigned, nothing happens.
            this.OnInvalidateDisplay?.Invoke(this, null);
        }
    }
}
