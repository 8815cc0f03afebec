/*
 * Tints an image's drawable with TintImage.TintColor using a SrcIn colour filter, which keeps the
 * drawable's alpha shape and replaces its colours with the tint. The tint is reapplied on element
 * change and whenever Source or TintColor changes. A Transparent tint removes any existing filter
 * instead.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AndroidColor = Android.Graphics.Color;

namespace AlviVel.Mobile.Droid.Renderers
{
    public class TintImageRenderer : global::Xamarin.Forms.Platform.Android.ImageRenderer
    {
        /// <summary>
        /// This cast throws when Element is a plain Image rather than a TintImage.
        /// </summary>
        protected TintImage TintImageElement => (TintImage) Element;

        public TintImageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            SetTintColor();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Image.SourceProperty.PropertyName || e.PropertyName == TintImage.TintColorProperty.PropertyName)
                SetTintColor();
        }

        private void SetTintColor()
        {
            // Nothing is done while the image has no drawable or no element.
            if (Control?.Drawable == null || Element == null) return;

            if (TintImageElement.TintColor == Xamarin.Forms.Color.Transparent)
            {
                if (Control.ColorFilter != null)
                    Control.ClearColorFilter();
                return;
            }

            var tintMode = PorterDuff.Mode.SrcIn;

            var filter = new PorterDuffColorFilter(TintImageElement.TintColor.ToAndroid(), tintMode);
            Control.SetColorFilter(filter);
        }
    }
}
