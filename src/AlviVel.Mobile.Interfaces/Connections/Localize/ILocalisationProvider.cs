/*
 * Resolves localised strings by key, either as one value with a fallback flag or as a list of up
 * to ten by default.
 */
using System.Collections.Generic;

namespace AlviVel.Mobile.Interfaces.Connections.Localize
{
    public interface ILocalisationProvider
    {
        string GetValueOrKey(string localisationKey, bool useFallback = true);

        IList<string> GetValues(string localisationKey, int count = 10);
    }
}
