namespace AlviVel.Mobile.Utilities.Probability
{
    public interface IProbabilityPicker<T>
    {
        /// <summary>
        /// Picks one value, each with a chance in proportion to its probability.
        /// </summary>
        T PickOneFromTheSet(params PossibleOption<T>[] options);
    }
}
