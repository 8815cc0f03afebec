// Stand-in for Xamarin.Forms.Maps (package Xamarin.Forms.Maps): a distance on the map, held in metres.
using System;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// Lacks the library's Kilometers and Miles properties, FromMiles and the == and != operators.
    /// </summary>
    public struct Distance : IEquatable<Distance>
    {
        private const double MetresPerKilometre = 1000;

        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public static Distance FromMeters(double meters) => new Distance(meters);

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * MetresPerKilometre);

        public bool Equals(Distance other) => Meters.Equals(other.Meters);

        public override bool Equals(object obj) => obj is Distance other && Equals(other);

        public override int GetHashCode() => Meters.GetHashCode();
    }
}
