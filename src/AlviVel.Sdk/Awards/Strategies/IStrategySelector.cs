namespace AlviVel.SDK.Awards.Strategies
{
    /// <summary>
    /// Performs the selection of an appropriate strategy.
    /// </summary>
    /// <typeparam name="TGroup">The type of the object | The sequence to determine appropriate badge strategy for.</typeparam>
    /// <typeparam name="T">The type of the Award strategy to return depending on the sequence selected.</typeparam>
    public interface IStrategySelector<in TGroup, T>
    {
        /// <summary>
        /// Picks the awarded strategy that fits the given sequence.
        /// </summary>
        AwardedStrategy<T> GetStrategy(TGroup sequence);
    }
}
