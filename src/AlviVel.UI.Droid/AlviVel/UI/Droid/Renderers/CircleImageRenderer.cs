using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using AlviVel.Mobile.UI.Controls;
using AlviVel.UI.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CircleImage), typeof(CircleImageRenderer))]

namespace AlviVel.UI.Droid.Renderers
{
    /// <summary>
    /// Draws a CircleImage clipped to the largest circle that fits its bounds, with a ring of
    /// BorderThickness (in dp) and BorderColor drawn over the edge.
    /// </summary>
    public class CircleImageRenderer : ImageRenderer
    {
        public CircleImageRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Called from MainActivity so that the linker keeps this renderer, which is otherwise only
        /// reached through the ExportRenderer attribute.
        /// </summary>
        public static void Init()
        {
            Initialised = true;
        }

        public static bool Initialised { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null && e.NewElement != null)
            {
                // The clip needs this view to draw itself, not just its child.
                SetWillNotDraw(false);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == CircleImage.BorderColorProperty.PropertyName
                || e.PropertyName == CircleImage.BorderThicknessProperty.PropertyName)
            {
                Invalidate();
            }
        }

        protected override bool DrawChild(Canvas canvas, global::Android.Views.View child, long drawingTime)
        {
            if (!(Element is CircleImage circleImage) || Width <= 0 || Height <= 0)
            {
                return base.DrawChild(canvas, child, drawingTime);
            }

            var centreX = Width / 2f;
            var centreY = Height / 2f;
            var radius = Math.Min(Width, Height) / 2f;
            var borderWidth = (float)(circleImage.BorderThickness * Resources.DisplayMetrics.Density);

            bool result;
            using (var clip = new Path())
            {
                clip.AddCircle(centreX, centreY, radius, Path.Direction.Ccw);
                canvas.Save();
                canvas.ClipPath(clip);
                result = base.DrawChild(canvas, child, drawingTime);
                canvas.Restore();
            }

            if (borderWidth > 0)
            {
                using (var paint = new Paint { AntiAlias = true, StrokeWidth = borderWidth, Color = circleImage.BorderColor.ToAndroid() })
                {
                    paint.SetStyle(Paint.Style.Stroke);
                    // The ring is drawn inside the clip circle, so it is not cut in half.
                    canvas.DrawCircle(centreX, centreY, radius - borderWidth / 2f, paint);
                }
            }

            return result;
        }
    }
}
