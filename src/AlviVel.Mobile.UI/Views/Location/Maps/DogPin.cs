/*
 * Builds map pins for a dog's position from a GeoPoint. Two nested variants share the pin setup
 * and differ only in icon image: one for a current position, one for a stale one.
 */
using AlviVel.Common.Location;
using Xamarin.Forms.Maps;

namespace AlviVel.Mobile.UI.Views.Location.Maps
{
    public class DogPin : Pin
    {
        /// <summary>
        /// Private, so only the nested Current and Stale classes can create pins, each passing its
        /// own icon path.
        /// </summary>
        private DogPin(GeoPoint geoPointOfDog, string imageIcon)
        {
            this.Position = new Position(geoPointOfDog.Latitude, geoPointOfDog.Longitude);
            this.Label = string.Empty;
            this.Type = PinType.Generic;
            this.ImageIcon = imageIcon;
        }

        public string ImageIcon { get; }

        public override bool Equals(object obj)
        {
            // Pins match only when position and icon path both match, so a Current and a Stale pin
            // at one spot differ.
            var other = obj as DogPin;
            return other != null && this.Position.Equals(other.Position) &&
                   this.ImageIcon.Equals(other.ImageIcon);
        }

        public class Current : DogPin
        {
            public Current(GeoPoint geoPointOfDog) :
                base(geoPointOfDog, "Location/map_dog_target.png")
            {
            }
        }

        public class Stale : DogPin
        {
            public Stale(GeoPoint geoPointOfDog) :
                base(geoPointOfDog, "Location/map_dog_target_stale.png")
            {
            }
        }
    }
}
