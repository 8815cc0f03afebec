/*
 * Keeps a shadowless frame's corner radius at half its height, so it renders with fully rounded
 * ends.
 */
using System;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    public class RoundFrame : Frame
    {
        public RoundFrame() => HasShadow = false;

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // This recomputes on every height change; for example, a height of 44 gives a radius
            // of 22.
            if (propertyName == nameof(Height))
                CornerRadius = Convert.ToSingle(Height / 2);

            base.OnPropertyChanged(propertyName);
        }
    }
}
