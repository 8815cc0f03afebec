/*
 * Looks up localised text by key, with a fallback that is on by default, and fetches a list of
 * values for a key using a count that defaults to 10.
 */
using System.Collections.Generic;

namespace AlviVel.Mobile.Services.Localize
{
    public interface ILocalisationProvider
    {
        string GetValueOrKey(string localisationKey, bool useFallback = true);

        IList<string> GetValues(string localisationKey, int count = 10);
    }
}
