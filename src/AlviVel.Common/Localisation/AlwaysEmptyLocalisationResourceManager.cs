/*
 * Answers every localisation lookup with no value. After rejecting a null resource identifier or
 * culture, it returns Maybe<string>.Nothing whatever the arguments are, so callers always take
 * their no-localisation path.
 */
using System;
using System.Globalization;
using AlviVel.Maybe;

namespace AlviVel.Common.Localisation
{
    public class AlwaysEmptyLocalisationResourceManager : ILocalisationResourceManager
    {
        public Maybe<string> GetLocalisation(ResourceIdentifier resourceIdentifier, CultureInfo culture)
        {
            if (resourceIdentifier == null) throw new ArgumentNullException(nameof(resourceIdentifier), $"[NullGuard] {nameof(resourceIdentifier)} is null.");
            if (culture == null) throw new ArgumentNullException(nameof(culture), $"[NullGuard] {nameof(culture)} is null.");
            
            // Neither argument affects the result. The trailing throw fires only if Nothing itself
            // were null.
            return Maybe<string>.Nothing ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Maybe.Maybe`1<System.String> AlviVel.Common.Localisation.AlwaysEmptyLocalisationResourceManager::GetLocalisation(AlviVel.Common.Localisation.ResourceIdentifier,System.Globalization.CultureInfo)' is null.");
        }
    }
}
