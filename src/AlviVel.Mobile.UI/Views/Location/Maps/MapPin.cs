/*
 * Map pins for the dog's current or stale position and for a saved walk's start and end. Each
 * nested subclass only picks an icon image path and passes it to the shared private constructor.
 * That constructor turns the GeoPoint into a map Position with an empty label.
 */
using AlviVel.Common.Location;

using Xamarin.Forms.Maps;

namespace AlviVel.Mobile.UI.Views.Location.Maps
{
    public abstract class MapPin : Pin
    {
        public class Current : MapPin
        {
            public Current(GeoPoint geoPointOfDog) : base(geoPointOfDog, "Location/map_dog_target.png") { }
        }

        public class Stale : MapPin
        {
            public Stale(GeoPoint geoPointOfDog) : base(geoPointOfDog, "Location/map_dog_target_stale.png") { }
        }

        public class WalkStart : MapPin
        {
            public WalkStart(GeoPoint startPoint) : base(startPoint, "Location/StartOfSavedWalk.png") { }
        }

        public class WalkEnd : MapPin
        {
            public WalkEnd(GeoPoint endpoint) : base(endpoint, "Location/EndOfSavedWalkBG.png") { }
        }

        /// <summary>
        /// Being private, this constructor can be called only by the nested subclasses, so they are
        /// the only pin kinds.
        /// </summary>
        private MapPin(GeoPoint position, string imageIcon)
        {
            this.Position = new Position(position.Latitude, position.Longitude);
            this.Label = string.Empty;
            this.Type = PinType.Generic;
            this.ImageIcon = imageIcon;
        }

        public string ImageIcon { get; }

        /// <summary>
        /// Two pins are equal when both position and icon match, so a Current and a Stale pin at
        /// the same point differ.
        /// </summary>
        public override bool Equals(object other) => other is MapPin otherPin && this.Position.Equals(otherPin.Position) && this.ImageIcon.Equals(otherPin.ImageIcon);
    }
}
