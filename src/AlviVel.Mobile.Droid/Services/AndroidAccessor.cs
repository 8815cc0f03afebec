using Android.App;
using AlviVel.Mobile.UI.Services.Images.ScaleAccessor;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// The display's density factor: 1 at 160 dpi (mdpi), 2 at 320 dpi (xhdpi).
    /// </summary>
    public class AndroidAccessor : IPlatformSpecificAccessor
    {
        public double DisplayScale => Application.Context.Resources.DisplayMetrics.Density;
    }
}
