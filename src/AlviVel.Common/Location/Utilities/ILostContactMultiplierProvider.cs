/*
 * Supplies the lost-contact multiplier as a double.
 */
namespace AlviVel.Common.Location.Utilities
{
    public interface ILostContactMultiplierProvider
    {
        double GetMultiplier();
    }
}
