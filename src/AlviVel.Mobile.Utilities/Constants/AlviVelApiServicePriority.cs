namespace AlviVel.Mobile.Utilities.Constants
{
    /// <summary>
    /// Priority of a single AlviVel API call; the API service picks its REST client from it.
    /// </summary>
    public enum AlviVelApiServicePriority
    {
        Normal,
        Critical,
        /// <summary>
        /// The priority used when the caller has no reason to choose: the same as Normal.
        /// </summary>
        Default = Normal
    }
}
