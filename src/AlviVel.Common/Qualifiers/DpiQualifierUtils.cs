/*
 * Maps a density value to the nearest entry of an ascending bucket table, from Mdpi at 1.0 up to
 * Xxxhdpi at 4.0.
 */
using System;

namespace AlviVel.Common.Qualifiers
{
    public static class DpiQualifierUtils
    {
        /// <summary>
        /// Finds the first entry above density and returns whichever of it and the entry before is
        /// nearer, with a tie going to the lower one: 1.2 gives Mdpi, 1.3 gives Hdpi, 1.25 gives
        /// Mdpi. Below 1.0 the sentinel's double.MinValue makes the lower gap huge, so Mdpi wins;
        /// above 4.0, or for NaN, the loop ends and Xxxhdpi is returned.
        /// </summary>
        public static DpiQualifier GetQualifierFromDensity(double density)
        {
            for (var i = 0; i < _dpiQualifiersWithDensity.Length; i++)
            {
                var (previousQualifier, currentDensity) =
                    i - 1 < 0 ? _invalidDpiQualifierWithDensity : _dpiQualifiersWithDensity[i - 1];

                var (qualifier, head) = _dpiQualifiersWithDensity[i];

                if (density.Equals(head))
                {
                    return qualifier;
                }

                if (!(density < head))
                {
                    continue;
                }

                var headDifference = head - density;
                var tailDifference = density - currentDensity;

                return headDifference < tailDifference
                    ? qualifier
                    : previousQualifier;
            }

            return DpiQualifier.Xxxhdpi;
        }

        private static readonly (DpiQualifier Qualifier, double Density)[] _dpiQualifiersWithDensity = new[]
        {
            (DpiQualifier.Mdpi, 1.0),
            (DpiQualifier.Hdpi, 1.5),
            (DpiQualifier.Xhdpi, 2.0),
            (DpiQualifier.Xxhdpi, 3.0),
            (DpiQualifier.Xxxhdpi, 4.0)
        };

        private static readonly (DpiQualifier Qualifier, double Density) _invalidDpiQualifierWithDensity =
            (DpiQualifier.Nodpi, double.MinValue);
    }
}
