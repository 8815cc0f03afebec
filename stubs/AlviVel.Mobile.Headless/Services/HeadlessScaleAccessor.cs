// Stands in for the Android head's AndroidAccessor (AlviVel.Mobile.Droid): the display density of the platform stand-in's screen.
using AlviVel.Mobile.UI.Services.Images.ScaleAccessor;
using Xamarin.Forms;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessScaleAccessor : IPlatformSpecificAccessor
    {
        public double DisplayScale => Device.Info.ScalingFactor;
    }
}
