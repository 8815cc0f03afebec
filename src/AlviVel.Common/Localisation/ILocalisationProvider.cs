/*
 * Localises a resource identifier to a string, or a base identifier to up to maxCount strings. It
 * also reports the distance unit in use.
 */
using System.Collections.Generic;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.Localisation
{
    public interface ILocalisationProvider
    {
        string Localise(ResourceIdentifier resourceIdentifier);

        IList<string> LocaliseRange(ResourceIdentifier baseIdentifier, int maxCount);

        DistanceUnit DistanceUnit { get; }
    }
}
