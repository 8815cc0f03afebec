// Stand-in for Xamarin.Forms.Maps (package Xamarin.Forms.Maps): the kind of a pin.
namespace Xamarin.Forms.Maps
{
    public enum PinType
    {
        Generic
    }
}
