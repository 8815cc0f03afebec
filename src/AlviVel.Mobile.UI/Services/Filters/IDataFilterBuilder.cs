/*
 * Builds a DataFilter from a dog and an optional number of days to look back, given as a Maybe of
 * int.
 */
using AlviVel.Common.Domain;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Filters
{
    public interface IDataFilterBuilder
    {
        DataFilter Build(
            Dog domainDog,
            Maybe<int> numberOfDaysToLookBackMaybe);
    }
}
