/*
 * Converts pounds to kilograms by one fixed factor: 10 lb gives 4.5359237 kg.
 */
namespace AlviVel.Common.Legacy.Helpers
{
    public static class WeightConvert
    {
        private const double KilogramsPerPound = 0.45359237;

        public static double PoundsToKilograms(double pounds) => pounds * KilogramsPerPound;
    }
}
