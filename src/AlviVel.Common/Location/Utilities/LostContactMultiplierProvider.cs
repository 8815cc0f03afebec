/*
 * Supplies a fixed multiplier set at construction; LostContactCalculator reads it once when that
 * calculator is built.
 */
namespace AlviVel.Common.Location.Utilities
{
    public class LostContactMultiplierProvider : ILostContactMultiplierProvider
    {
        private readonly double _multiplier;

        public LostContactMultiplierProvider(double multiplier)
        {
            _multiplier = multiplier;
        }

        public double GetMultiplier()
        {
            return _multiplier;
        }
    }
}
