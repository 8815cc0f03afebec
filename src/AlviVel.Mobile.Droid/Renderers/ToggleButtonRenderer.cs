/*
 * Clips a ToggleButton's child views to a rectangle with rounded corners chosen by the button's
 * Position. Left rounds the top-left and bottom-left corners, Right rounds the top-right and
 * bottom-right corners, and any other position rounds none. The corner radius is converted from dp
 * to pixels with the display density. If clipping throws, the child is drawn by the base renderer
 * without a clip.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms.Platform.Android;

namespace AlviVel.Mobile.Droid.Renderers
{
	public class ToggleButtonRenderer : ButtonRenderer
	{
		public ToggleButtonRenderer(Context context) : base(context)
		{
		}

		private float AdjustToDisplayDensity(float value, global::Android.Views.View view)
		{
			// For example, 8 dp at density 2.75 gives 22 pixels.
			return value * view.Resources.DisplayMetrics.Density;
		}

		protected override bool DrawChild(Canvas canvas, global::Android.Views.View child, long drawingTime)
		{
			try
			{
				var clipPath = new Path();
				float topLeftRadiusX = 0;
				float bottomLeftRadiusX = 0;
				float bottomRightRadiusX = 0;
				float topRightRadiusX = 0;

				var element = Element as AlviVel.Mobile.UI.Controls.ToggleButton;

				switch (element.Position)
				{
					case PositionType.Left:
						topLeftRadiusX = AdjustToDisplayDensity(element.PositionalCornerRadius, child);
						topRightRadiusX = AdjustToDisplayDensity(element.PositionalCornerRadius, child);
						break;
					case PositionType.Right:
						bottomLeftRadiusX = AdjustToDisplayDensity(element.PositionalCornerRadius, child);
						bottomRightRadiusX = AdjustToDisplayDensity(element.PositionalCornerRadius, child);
						break;
				}

				// AddRoundRect reads x/y pairs for top-left, top-right, bottom-right and
				// bottom-left in that order. With this array, Left yields [r,r,0,0,0,0,r,r],
				// rounding the top-left and bottom-left corners, and Right rounds the top-right
				// and bottom-right corners.
				var rads = new[]
					{
						topLeftRadiusX, topLeftRadiusX,
						bottomLeftRadiusX, bottomLeftRadiusX,
						bottomRightRadiusX, bottomRightRadiusX,
						topRightRadiusX, topRightRadiusX
					};

				var rect = new RectF(0, 0, Width, Height);
				clipPath.AddRoundRect(rect, rads, Path.Direction.Cw);

				canvas.Save();
				canvas.ClipPath(clipPath);

				var paint = new Paint();
				paint.AntiAlias = true;
				paint.SetStyle(Paint.Style.Fill);
				// Fills the clip shape with a default paint, which is opaque black, before the
				// child draws over it.
				canvas.DrawPath(clipPath, paint);
				paint.Dispose();

				var clipResult = base.DrawChild(canvas, child, drawingTime);

				clipPath.Dispose();

				return clipResult;
			}
			catch (Exception)
			{
				// ignored
			}

			// Reached only after an exception; draws the child without the rounded path.
			return base.DrawChild(canvas, child, drawingTime);
		}
	}
}
