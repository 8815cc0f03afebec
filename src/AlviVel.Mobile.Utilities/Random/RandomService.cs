/*
 * Answers IRandomService from the shared, process-wide System.Random instance.
 */
namespace AlviVel.Mobile.Utilities.Random
{
    public class RandomService : IRandomService
    {
        public double NextDouble() => System.Random.Shared.NextDouble();
    }
}
