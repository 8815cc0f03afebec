/*
 * Adjusts native buttons for Forms Button elements. On first attach it fixes the text colour to
 * the current default colour and limits the label to one line. For CustomButton elements it also
 * sets the font size in dp and turns off automatic upper-casing. Font and font family changes are
 * handled here rather than by the base renderer.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AlviVel.Mobile.Droid.Renderers
{
    public class CustomButtonRenderer : ButtonRenderer
    {
        public CustomButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                return;
            }

            if (Control != null)
            {
                // Replaces the colour state list with its default colour alone.
                Control.SetTextColor(new global::Android.Graphics.Color(Control.TextColors.DefaultColor));
                Control.SetMaxLines(1);
            }

            UpdateFont();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Font changes bypass the base handler, so it cannot overwrite the size that
            // UpdateFont sets.
            if (e.PropertyName == Button.FontProperty.PropertyName || e.PropertyName == Button.FontFamilyProperty.PropertyName)
            {
                UpdateFont();
            }

            else
            {
                base.OnElementPropertyChanged(sender, e);
            }
        }

        private void UpdateFont()
        {
            if (Element is CustomButton customButton)
            {
                // A size in dp scales with screen density but not with the user's font size
                // setting.
                Control.SetTextSize(global::Android.Util.ComplexUnitType.Dip, (float)customButton.FontSize);
                Control.SetAllCaps(false);
            }
        }
    }
}
