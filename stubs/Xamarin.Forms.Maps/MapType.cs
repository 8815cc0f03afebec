// Stand-in for Xamarin.Forms.Maps (package Xamarin.Forms.Maps): the kind of map drawn.
namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }
}
