namespace AlviVel.Mobile.Utilities.Random
{
    /// <summary>
    /// Source of random numbers, so code that picks at random can be given a fixed one.
    /// </summary>
    public interface IRandomService
    {
        /// <summary>
        /// A number from 0.0 up to but not including 1.0.
        /// </summary>
        double NextDouble();
    }
}
