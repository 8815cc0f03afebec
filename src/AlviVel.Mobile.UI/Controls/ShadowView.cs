/*
 * Places a semi-transparent black ellipse behind a subject view, in a single-cell grid, so it
 * reads as a drop shadow. Setting Subject or Elevation rebuilds the whole content through Draw,
 * which returns early until a subject exists. IShadowService turns the subject's width, height and
 * elevation into the ellipse's size and vertical offset. These are recomputed whenever the subject
 * resizes, and right away if it already has a size.
 */
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.UI.Shadow;
using AlviVel.Mobile.UI.Theme;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace AlviVel.Mobile.UI.Controls
{
    [ContentProperty(nameof(Subject))]
    public class ShadowView : ContentView
    {
        /// <summary>
        /// A change runs Draw again, rebuilding the grid and ellipse with the new elevation.
        /// </summary>
        public static BindableProperty ElevationProperty = BindablePropertyCreator.Create<ShadowView, double>(
            self => self.Elevation,
            defaultValue: 0d,
            propertyChanged: (bindable, oldElevation, newElevation) => ((ShadowView)bindable).Draw());

        /// <summary>
        /// The subject is what ContentProperty names, so content given to this view lands here and
        /// triggers a redraw.
        /// </summary>
        public static BindableProperty SubjectProperty = BindablePropertyCreator.Create<ShadowView, View>(
            self => self.Subject,
            propertyChanged: (bindable, oldSubject, newSubject) => ((ShadowView)bindable).Draw());

        private readonly IShadowService _shadowService;

        public double Elevation
        {
            get => (double)GetValue(ElevationProperty);
            set => SetValue(ElevationProperty, value);
        }

        public View Subject
        {
            get => (View)GetValue(SubjectProperty);
            set => SetValue(SubjectProperty, value);
        }

        public View Shadow { get; set; }

        /// <summary>
        /// The parameterless constructor resolves the shadow service from the static service
        /// provider, which must have it registered.
        /// </summary>
        public ShadowView() : this(StaticServiceProvider.GetRequiredService<IShadowService>())
        {
        }

        public ShadowView(IShadowService shadowService)
        {
            _shadowService = shadowService;
        }

        private void Draw()
        {
            if (Subject == null)
                return;

            var container = new Grid()
            {
                Padding = 0,
                Margin = 0,
                VerticalOptions = LayoutOptions.Start
            };


            // A new ellipse is made on each redraw and replaces the one stored in Shadow.
            Shadow = new Ellipse
            {
                StrokeThickness = 0,
                Fill = new SolidColorBrush(Colours.Black.MultiplyAlpha(0.3)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
            };

            // Later resizes recompute the shadow; the handler reads Shadow and Elevation when it
            // runs, so it uses their latest values.
            Subject.SizeChanged += (sender, args) =>
            {
                var (height, width, margin) = _shadowService.GetShadowProperties(Subject.Width, Subject.Height, Elevation);

                Shadow.WidthRequest = width;
                Shadow.HeightRequest = height;
                // The offset is rounded to a whole number before it is applied.
                Shadow.TranslationY = Convert.ToInt32(margin);
            };

            // The subject may already be laid out, in which case no further resize follows.
            if (Subject.Width > 0 && Subject.Height > 0)
            {
                var (height, width, margin) = _shadowService.GetShadowProperties(Subject.Width, Subject.Height, Elevation);

                Shadow.WidthRequest = width;
                Shadow.HeightRequest = height;
                Shadow.TranslationY = Convert.ToInt32(margin);
            }

            // Both children start at the top of the cell, so the ellipse's TranslationY is
            // measured from the subject's top edge.
            Subject.VerticalOptions = LayoutOptions.Start;

            // The shadow is added first so that it is drawn beneath the subject, which shares the
            // same grid cell.
            container.Children.Add(Shadow);
            container.Children.Add(Subject);

            Content = container;
        }

        /// <summary>
        /// Performs the same recalculation as the resize handler, but applies the offset without
        /// rounding.
        /// </summary>
        private void UpdateShadow(object sender, EventArgs args)
        {
            var (height, width, margin) = _shadowService.GetShadowProperties(Subject.Width, Subject.Height, Elevation);

            Shadow.WidthRequest = width;
            Shadow.HeightRequest = height;
            Shadow.TranslationY = margin;
        }
    }
}
