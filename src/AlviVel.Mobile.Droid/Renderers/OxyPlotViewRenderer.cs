/*
 * Hosts an OxyPlot PlotView for an OxyPlotView element. On the first attach it builds the native
 * plot view around the element's model and removes OxyPlot's default gesture bindings. It then
 * forwards raw touches to the model itself and keeps parent views from intercepting the gesture.
 * OnInvalidateDisplay redraws the plot, and a Model change swaps the model on the native view. The
 * event subscription is removed on element change and on dispose.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using OxyPlot;
using OxyPlot.Xamarin.Android;
using AlviVel.Mobile.UI.Views;
using Xamarin.Forms.Platform.Android;
using AndroidPlotView = OxyPlot.Xamarin.Android.PlotView;

namespace AlviVel.Mobile.Droid.Renderers
{
    public class OxyPlotViewRenderer : ViewRenderer<OxyPlotView, AndroidPlotView>
    {
        public OxyPlotViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<OxyPlotView> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                // Unsubscribing the replaced element stops it from keeping a reference to this
                // renderer.
                e.OldElement.OnInvalidateDisplay -= OnElementInvalidateDisplay;
            }

            // The native view is created only on the first attach; a replacement element keeps the
            // existing control.
            if (e.OldElement != null || Element == null)
            {
                return;
            }

            // This handler is removed when the element changes or the renderer is disposed; it reads
            // Control when it runs, so it uses whichever native view is current.
            Element.OnInvalidateDisplay += OnElementInvalidateDisplay;

            // Releases the model's link to any earlier plot view before the new view takes the
            // model.
            DetachModelFromView();

            var androidPlotView = new AndroidPlotView(Context)
            {
                Model = Element.Model
            };

            // With the controller bindings cleared, touch input reaches the model only through the
            // handler below.
            androidPlotView.ActualController.UnbindAll();

            androidPlotView.Touch += (sender, tea) =>
            {
                // Each touch stops the parent, such as a scroll view, from taking over the
                // gesture. Interception is allowed again only on Up.
                androidPlotView.Parent.RequestDisallowInterceptTouchEvent(true);
                switch (tea.Event.Action)
                {
                    case MotionEventActions.Down:
                        // The same factor, 1000 / 600.0 (about 1.67), is passed for every phase,
                        // so the start, delta and completion coordinates share one scale.
                        Control.Model.HandleTouchStarted(this, tea.Event.ToTouchEventArgs(1000 / 600.0));
                        break;
                    case MotionEventActions.Move:
                        Control.Model.HandleTouchDelta(this, tea.Event.ToTouchEventArgs(1000 / 600.0));
                        break;
                    case MotionEventActions.Up:
                        Control.Model.HandleTouchCompleted(this, tea.Event.ToTouchEventArgs(1000 / 600.0));
                        androidPlotView.Parent.RequestDisallowInterceptTouchEvent(false);
                        break;
                }
            };

            // When the model has a visible background, the native view gets a fixed Bisque colour
            // drawable instead.
            if (Element.Model.Background.IsVisible())
            {
                androidPlotView.Background = new ColorDrawable(global::Android.Graphics.Color.Bisque);
            }

            SetNativeControl(androidPlotView);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Element == null || Control == null)
            {
                return;
            }

            if (e.PropertyName == OxyPlotView.ModelProperty.PropertyName)
            {
                // Assigning Control.Model attaches the new model to this native view.
                Control.Model = Element.Model;
            }
        }

        private void OnElementInvalidateDisplay(object sender, EventArgs e)
        {
            Control?.InvalidatePlot();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.OnInvalidateDisplay -= OnElementInvalidateDisplay;
            }

            base.Dispose(disposing);
        }

        private void DetachModelFromView()
        {
            IPlotModel oldModel = Element.Model;

            oldModel?.AttachPlotView(null); //needed to avoid memory leaks
        }
    }
}
