/*
 * Maps a compass bearing in degrees to one of eight localised direction messages. Each message
 * covers a 45-degree sector centred on its direction, in clockwise order starting from north.
 */
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Services.Location.DogFinder
{
    public static class DegreeToMessageConversionService
    {
        public static string Convert(double degrees)
        {
            // Adding 0.5 before flooring rounds to the nearest sector. For example, 100 gives
            // 2.72, floor 2, which is east; 350 gives 8.28, floor 8, which wraps modulo 8 to
            // north.
            double directionFloor = System.Math.Floor(degrees / 45 + 0.5);
            string[] rotationStrings =
            {
                LocationResources.DogFinderInRangeNorth,
                LocationResources.DogFinderInRangeNorthEast,
                LocationResources.DogFinderInRangeEast,
                LocationResources.DogFinderInRangeSouthEast,
                LocationResources.DogFinderInRangeSouth,
                LocationResources.DogFinderInRangeSouthWest,
                LocationResources.DogFinderInRangeWest,
                LocationResources.DogFinderInRangeNorthWest
            };

            return rotationStrings[(int)(directionFloor % 8)];
        }
    }
}
