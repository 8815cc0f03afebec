/*
 * Paints a linear gradient behind the children of a GradientBoxView. OnElementChanged copies the
 * control's colours, stops and angle into the renderer's state only on first attach. DispatchDraw
 * then builds the shader from that state on every draw. Later changes to the control's properties
 * are not read again by this renderer.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms.Platform.Android;
using XFBoxView = Xamarin.Forms.BoxView;

namespace AlviVel.Mobile.Droid.Renderers
{
    public class GradientBoxViewRenderer : VisualElementRenderer<Xamarin.Forms.BoxView>
    {
        private int[] colors { get; set; }
        public float[] locations { get; set; }
        private double angle { get; set; }
        
        public GradientBoxViewRenderer(Context context) : base(context) { }

        protected override void DispatchDraw(Canvas canvas)
        {
            // The constant is π/180, so this converts degrees to radians. The 90 degree offset
            // makes an angle of 0 run top to bottom: cos 90° = 0 and sin 90° = 1 give an end point
            // of (0, Height). An angle of -90 gives (Width, 0), a left-to-right gradient.
            var angleRad = 0.017453292519943295 * (angle + 90);
            var cos = Math.Cos(angleRad) * Width;
            var sin = Math.Sin(angleRad) * Height;

            var gradient = new LinearGradient(0f, 0f, (float)cos, (float)sin,
                colors,
                locations,
                Shader.TileMode.Clamp);

            var paint = new Paint { Dither = true };
            paint.SetShader(gradient);

            // The gradient fills the whole canvas before base.DispatchDraw draws the children, so
            // the children sit on top of it.
            canvas.DrawPaint(paint);

            base.DispatchDraw(canvas);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<XFBoxView> e)
        {
            base.OnElementChanged(e);
            
            // State is set only when an element is first attached, not when it is swapped or
            // detached.
            if (e.OldElement != null || Element == null)
            {
                return;
            }

            try 
            {
                if (e.NewElement is not GradientBoxView control) return;
                // When no colours are given, the gradient falls back to black then white.
                colors = control.Colors?
                                 .Select(netColour => netColour.ToAndroid())
                                 .Select(droidColour => (int) droidColour)
                                 .ToArray() 
                    ?? new [] { (int)Xamarin.Forms.Color.Black.ToAndroid(), (int)Xamarin.Forms.Color.White.ToAndroid() };
                // A null locations array makes LinearGradient space the colours evenly. When stops
                // are given, their count must match the colour count.
                locations = control.Locations?
                                    .Select(netLocation => (float) netLocation)
                                    .ToArray();
                angle = control.Angle;
            }
            catch (Exception)
            {
                //Carry on - rendering will begin with the next update
            }
        }
    }
}
