/*
 * Cross-platform view that carries an OxyPlot PlotModel and forwards redraw requests through a
 * handler that platform code can attach to.
 */
using System;
using OxyPlot;
using Xamarin.Forms;

namespace AlviVel.Mobile.Views
{
    public class OxyPlotView : View
    {
        public static readonly BindableProperty ModelProperty = BindableProperty.Create(nameof(Model), typeof(PlotModel), typeof(OxyPlotView));

        public PlotModel Model
        {
            get => (PlotModel)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }

        public void InvalidateDisplay()
        {
            // The handler receives this view as the sender and null event args, and nothing
            // happens when no handler is attached.
            OnInvalidateDisplay?.Invoke(this, null);
        }

        public EventHandler OnInvalidateDisplay;
    }
}
