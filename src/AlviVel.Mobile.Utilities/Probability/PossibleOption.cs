namespace AlviVel.Mobile.Utilities.Probability
{
    /// <summary>
    /// A value and the weight with which it is picked.
    /// </summary>
    public class PossibleOption<T>
    {
        public PossibleOption(double probability, T value)
        {
            Probability = probability;
            Value = value;
        }

        public double Probability { get; }

        public T Value { get; }
    }
}
