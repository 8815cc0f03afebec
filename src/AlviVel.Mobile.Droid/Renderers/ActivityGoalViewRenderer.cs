/*
 * Draws a circular progress ring for an ActivityGoalView: a full background circle, with a
 * foreground arc on top whose length follows the element's Progress. Initialize builds the two
 * stroke paints the first time an element is attached and multiplies the line widths by the device
 * display scale. OnElementPropertyChanged then updates those paints in place and calls Invalidate,
 * so OnDraw repaints with the current values. OnDraw draws nothing until both paints exist.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.DeviceDisplay;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AlviVel.Mobile.Droid.Renderers
{
	public class ActivityGoalViewRenderer : VisualElementRenderer<ActivityGoalView>
	{
		Paint _backgroundPaint;
		Paint _foregroundPaint;

		public ActivityGoalViewRenderer(Context context) : base(context)
		{
			// View groups skip OnDraw by default, so this flag must be cleared for the ring
			// drawing to run at all.
			SetWillNotDraw(false);
		}

		protected override void OnElementChanged(ElementChangedEventArgs<ActivityGoalView> e)
		{
			base.OnElementChanged(e);

			// The paints are built only on the first attach, when no previous element is being
			// replaced.
			if (e.OldElement != null)return;
			Initialize();
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			if (e == null || Element == null) return;

			if (e.PropertyName == ActivityGoalView.ProgressProperty.PropertyName)
			{
				Invalidate();
			}

			else if (e.PropertyName == ActivityGoalView.BackgroundLineWidthProperty.PropertyName)
			{
				// Unlike Initialize, this applies the new width as given, without the display
				// scale factor.
				_backgroundPaint.StrokeWidth = (float)Element.BackgroundLineWidth;
				Invalidate();
			}

			else if (e.PropertyName == ActivityGoalView.ForegroundLineWidthProperty.PropertyName)
			{
				_foregroundPaint.StrokeWidth = (float)Element.ForegroundLineWidth;
				Invalidate();
			}

			else if (e.PropertyName == ActivityGoalView.FillColorProperty.PropertyName)
			{
				_foregroundPaint.Color = Element.FillColor.ToAndroid();
				Invalidate();
			}

			else if (e.PropertyName == ActivityGoalView.BackgroundRingColourProperty.PropertyName)
			{
				_backgroundPaint.Color = Element.BackgroundRingColour.ToAndroid();
				Invalidate();
			}
		}

		protected override void OnDraw(Android.Graphics.Canvas canvas)
		{
			if (_backgroundPaint == null || _foregroundPaint == null)return;


			// The ring fits a centred square. For example, Width 300 and Height 200 give a side of
			// 200, x = 50 and y = 0.
			var shortesSide = Math.Min(Width, Height);
			float x = (Width - shortesSide) * 0.5f;
			float y = (Height - shortesSide) * 0.5f;
			var rect = new RectF(x, y, x + shortesSide, y + shortesSide);
			float halfStroke = Math.Max(_backgroundPaint.StrokeWidth, _foregroundPaint.StrokeWidth) * 0.5f;
			// The square is inset by half the thicker stroke so the stroke is not clipped at the
			// square's edges.
			rect.Inset(halfStroke, halfStroke);
			canvas.DrawArc(rect, 0, 360, false, _backgroundPaint);

			// Progress is used as a fraction of a full turn. For example, 0.25 sweeps 90 degrees
			// clockwise from -90, which is the 12 o'clock position.
			var sweepAngle = (float)Element.Progress;
			canvas.DrawArc(rect, -90, 360 * sweepAngle, false, _foregroundPaint);
		}

		private void Initialize()
		{
			var displayService = StaticServiceProvider.GetRequiredService<IDeviceDisplay>();
			float scale = 1;
			// Scale stays 1 when there is no service or when it reports a zero or negative scale.
			if (displayService != null && displayService.Scale > 0)
			{
				scale = (float)displayService.Scale;
			}

			// Without an element, the colours fall back to Brand.LightGrey and the default colour,
			// and both widths become 40 pixels.
			_backgroundPaint = new Paint(PaintFlags.AntiAlias) { Color = Element?.BackgroundRingColour.ToAndroid()?? Brand.LightGrey.ToAndroid() };
			_backgroundPaint.SetStyle(Paint.Style.Stroke);
			_backgroundPaint.StrokeWidth = Element != null ? ((float)Element.BackgroundLineWidth) * scale : 40.0f;

			_foregroundPaint = new Paint(PaintFlags.AntiAlias) { Color = Element?.FillColor.ToAndroid()?? Xamarin.Forms.Color.Default.ToAndroid() };
			_foregroundPaint.SetStyle(Paint.Style.Stroke);
			_foregroundPaint.StrokeWidth = Element != null ?  ((float)Element.ForegroundLineWidth) * scale : 40.0f;
		}
	}
}
