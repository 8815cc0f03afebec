/*
 * Declares a parameterless synchronous call that returns a DistanceUnit.
 */
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Mobile.UI.Services.Distances
{
    public interface IDistanceUnitService
    {
        DistanceUnit GetDistanceUnit();
    }
}
