/*
 * Draws a thin header line across a Skia canvas with a small downward triangle at its centre, in
 * one of two theme colours depending on IsIdealWeightSet. Changing the bindable property
 * invalidates the HistoryStartLine surface, which raises the paint handler that redraws everything
 * using the current property value.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.DogWeightHistory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogWeightTopLineView : Grid
    {
		#region Public Members

		public static readonly BindableProperty IsIdealWeightSetProperty = BindableProperty.Create(
			nameof(IsIdealWeightSet),
			typeof(bool),
			typeof(DogWeightTopLineView),
			propertyChanged: OnIsIdealWeightSetChanged);
		public bool IsIdealWeightSet
		{
			get { return (bool)GetValue(IsIdealWeightSetProperty); }
			set { SetValue(IsIdealWeightSetProperty, value); }
		}

		#endregion

		#region Constructor

		public DogWeightTopLineView()
        {
            InitializeComponent();

			// Passing false as a bool passes the callback's type check, so the surface is
			// invalidated once after InitializeComponent.
			OnIsIdealWeightSetChanged(this, null, false);
        }

        #endregion

        #region Method Handlers

        static void OnIsIdealWeightSetChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// The callback only schedules a repaint; the colour is read from IsIdealWeightSet
			// inside the paint handler, not from newValue.
			if (bindable is DogWeightTopLineView control && newValue is bool)
			{
				control.HistoryStartLine.InvalidateSurface();
			}
		}

		void OnHistoryStartLinePaintSurface(object sender, SKPaintSurfaceEventArgs args)
		{
			var imageInfo = args.Info;
			var surface = args.Surface;
			SKCanvas canvas = surface.Canvas;
			// Clearing first keeps strokes drawn in the previous colour from showing through.
			canvas.Clear();

			SKPaint strokePaint = new SKPaint
			{
				Style = SKPaintStyle.Stroke,
				StrokeWidth = 3,
				StrokeCap = SKStrokeCap.Round,       // SKStrokeCap: Butt, Round, Square
				StrokeJoin = SKStrokeJoin.Miter,     // SKStrokeJoin: Miter, Round, Bevel
				IsAntialias = true,
				Color = IsIdealWeightSet ? Theme.Brand.DogWeightHistoryCenterLineIdealWeightSetColor.ToSKColor() : Theme.Brand.DogWeightHistoryCenterLineIdealWeightNotSetColor.ToSKColor()
			};

			SKPaint fillPaint = new SKPaint
			{
				Style = SKPaintStyle.Fill,
				StrokeWidth = 3,
				StrokeCap = SKStrokeCap.Round,       // SKStrokeCap: Butt, Round, Square
				StrokeJoin = SKStrokeJoin.Miter,     // SKStrokeJoin: Miter, Round, Bevel
				IsAntialias = true,
				Color = Color.White.ToSKColor()
			};


			// Coordinates are pixels. The left segment runs along the top edge (y = 0) to 48% of
			// the width; for width 200 it ends at x = 96.
			var line = new SKPath();
			line.MoveTo(0, 0);
			line.LineTo(imageInfo.Width * .48f, 0);
			strokePaint.StrokeWidth = 4;
			canvas.DrawPath(line, strokePaint);

			// This forms the triangle (96,0), (100,height), (104,0) for width 200.
			line = new SKPath();
			line.MoveTo(imageInfo.Width * .48f, 0);
			line.LineTo(imageInfo.Width * .5f, imageInfo.Height);
			line.LineTo(imageInfo.Width * .52f, 0);
			strokePaint.StrokeWidth = 2;
			// White fill goes first so the stroke is drawn over it and stays visible.
			canvas.DrawPath(line, fillPaint);
			canvas.DrawPath(line, strokePaint);


			line = new SKPath();
			line.MoveTo(imageInfo.Width * .52f, 0);
			line.LineTo(imageInfo.Width , 0);
			strokePaint.StrokeWidth = 4;
			canvas.DrawPath(line, strokePaint);
		}

        #endregion
    }
}
