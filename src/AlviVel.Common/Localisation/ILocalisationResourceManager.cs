/*
 * Looks up a resource's text for a given culture, as a Maybe that may hold no value.
 */
using System.Globalization;
using AlviVel.Maybe;

namespace AlviVel.Common.Localisation
{
    public interface ILocalisationResourceManager
    {
        Maybe<string> GetLocalisation(ResourceIdentifier resourceIdentifier, CultureInfo culture);
    }
}
