/*
 * Draws a horizontal line across the top of the view, with a small downward V-shaped notch at its
 * centre, colored by whether an ideal weight is set. The bindable IsIdealWeightSet property drives
 * the paint handler. The constructor and every change to that property invalidate the
 * HistoryStartLine surface, which triggers the paint handler to redraw with the matching theme
 * color. The drawing depends only on the surface size and that one property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace AlviVel.Mobile.Views.DogWeightHistory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogWeightTopLineView : Grid
    {
        public DogWeightTopLineView()
        {
            // This must run before the call below, because it creates HistoryStartLine; passing
            // false as the new value passes the bool check, so the first paint is requested.
            InitializeComponent();

            // Initialize the top line
            OnIsIdealWeightSetChanged(this, null, false);
        }

        public static readonly BindableProperty IsIdealWeightSetProperty =
            BindableProperty.Create(
                nameof(IsIdealWeightSet),
                typeof(bool),
                typeof(DogWeightTopLineView),
                propertyChanged: OnIsIdealWeightSetChanged);
        public bool IsIdealWeightSet
        {
            get { return (bool)GetValue(IsIdealWeightSetProperty); }
            set { SetValue(IsIdealWeightSetProperty, value); }
        }
        private static void OnIsIdealWeightSetChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A new value that is not a bool is ignored; this handler only asks for a repaint, and
            // the color itself is read while painting.
            if (bindable is DogWeightTopLineView view && newValue is bool)
            {
                view.HistoryStartLine.InvalidateSurface();
            }
        }

        private void OnHistoryStartLinePaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;

            // Clear with no color resets the canvas to transparent, which erases the previous line
            // before it is redrawn.
            canvas.Clear();

            // Create SKPaint for borderline
            SKPaint skPaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                StrokeWidth = 3,
                StrokeCap = SKStrokeCap.Round,
                StrokeJoin = SKStrokeJoin.Miter,
                IsAntialias = true,
                Color = IsIdealWeightSet ? Theme.Brand.DogWeightHistoryCenterLineIdealWeightSetColor.ToSKColor() : Theme.Brand.DogWeightHistoryCenterLineIdealWeightNotSetColor.ToSKColor(),
            };

            // Create SKPaint to clear background color
            // This clears background color by filling with white
            SKPaint skPaintClear = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                StrokeWidth = 3,
                StrokeCap = SKStrokeCap.Round,
                StrokeJoin = SKStrokeJoin.Miter,
                IsAntialias = true,
                Color = Color.White.ToSKColor(),
            };

            // Draw left part of square and cross between view and borderline
            SKPath skPath = new SKPath();
            skPath.MoveTo(0, 0);
            // The left segment spans 0 to 48% of the width, so at 200 px wide it ends at x=96.
            skPath.LineTo(0.48f * info.Width, 0);

            skPaint.StrokeWidth = 4;
            canvas.DrawPath(skPath, skPaint);

            // Draw notch
            skPath = new SKPath();
            skPath.MoveTo(0.48f * info.Width, 0);
            // The V runs from 48% down to the bottom edge at 50% and back up to 52%, which is
            // x=96, 100 and 104 at 200 px wide.
            skPath.LineTo(0.5f * info.Width, info.Height);
            skPath.LineTo(0.52f * info.Width, 0);

            skPaint.StrokeWidth = 2;
            // The white fill goes first so the area inside the V is opaque, and the thinner 2 px
            // outline is then stroked over it.
            canvas.DrawPath(skPath, skPaintClear);
            canvas.DrawPath(skPath, skPaint);

            // Draw right part of square and cross between view and borderline
            skPath = new SKPath();
            skPath.MoveTo(0.52f * info.Width, 0);
            skPath.LineTo(1f * info.Width, 0);

            // The width is reset because the notch set it to 2; the right segment then runs from
            // 52% to the full width.
            skPaint.StrokeWidth = 4;
            canvas.DrawPath(skPath, skPaint);
        }
    }
}
