/*
 * Draws Google map pins with an icon per pin kind, and installs itself as the map's info window
 * adapter. Forms asks for a marker through CreateMarker, which casts each pin to MapPin and builds
 * MarkerOptions from its position, label and address. GetIconInfo picks the icon resource and
 * pixel size for the pin's kind, and the decoded bitmap is scaled to that size. OnMapReady runs
 * after the base class has set up NativeMap, and then registers the adapter.
 */
using System;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Views;
using AlviVel.Mobile.UI.Views.Location.Maps;
using Xamarin.Forms.Maps.Android;
using Bitmap = Android.Graphics.Bitmap;
using Color = Android.Graphics.Color;

namespace AlviVel.Mobile.Droid.Renderers
{
    using System;
    using Android.Content;
    using Android.Graphics;
    using Android.Views;
    using Xamarin.Forms.Maps.Android;

    public class DogLocationMapRenderer : MapRenderer, GoogleMap.IInfoWindowAdapter
    {
        public DogLocationMapRenderer(Context context) : base(context)
        {
        }

        protected override MarkerOptions CreateMarker(Xamarin.Forms.Maps.Pin pin)
        {
            // The cast throws InvalidCastException for any pin that is not a MapPin, so every pin
            // added to this map must be one.
            return GetMarketOptionsInner((MapPin)pin);
        }

        private MarkerOptions GetMarketOptionsInner(MapPin pin)
        {
            var marker = new MarkerOptions();
            marker.SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude));
            marker.SetTitle(pin.Label);
            marker.SetSnippet(pin.Address);
            // An anchor of (0.5, 0.5) puts the icon's centre on the coordinate rather than its
            // bottom edge, which suits round dot and paw icons.
            marker.Anchor(0.5f, 0.5f);
            var (iconResource, width, height) = GetIconInfo(pin);
            // The resource is decoded at its own size, then scaled to the exact width and height
            // from GetIconInfo. With filter set to false the scaling uses nearest-neighbour
            // sampling.
            var resizedIcon = Bitmap.CreateScaledBitmap(
                BitmapFactory.DecodeResource(Resources, iconResource),
                width, 
                height,
                filter: false);
            marker.SetIcon(BitmapDescriptorFactory.FromBitmap(resizedIcon));
            return marker;
        }

        private static (int iconResource, int width, int height) GetIconInfo(MapPin pin)
        {
            // Any pin that matches none of the four cases throws, naming its runtime type, so each
            // new pin kind needs a case here.
            switch (pin)
            {
                case MapPin.WalkStart: return (Resource.Mipmap.green_paw_walk_start_pin, 64, 64);
                case MapPin.WalkEnd: return (Resource.Mipmap.blue_paw_walk_end_pin, 64, 64);
                // The stale and current pins are scaled to 84 by 64 pixels, wider than they are
                // tall, while the walk pins are square at 64.
                case MapPin.Stale: return (Resource.Mipmap.stale_pin, 84, 64);
                case MapPin.Current: return (Resource.Mipmap.blueDotWithWhiteBorder, 84, 64);
                default: throw new ArgumentException($"{pin.GetType()} has not been configured within the {nameof(DogLocationMapRenderer)}");
            }
        }

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);
            //Doing this to prevent the default InfoWindow from showing
            NativeMap.SetInfoWindowAdapter(this);
        }

        public View GetInfoContents(Marker marker)
        {
            return null;
        }

        public View GetInfoWindow(Marker marker)
        {
            return null;
        }
    }
}
