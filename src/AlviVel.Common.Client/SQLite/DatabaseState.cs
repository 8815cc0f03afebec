namespace AlviVel.Common.Client.SQLite
{
    /// <summary>
    /// States run in the order NotInitialised, Migrating, Ready.
    /// </summary>
    public enum DatabaseState
    {
        /// <summary>
        /// Initial state.
        /// </summary>
        NotInitialised,
        /// <summary>
        /// Migrating to the latest supported database version.
        /// </summary>
        Migrating,
        /// <summary>
        /// This is the latest supported version for the db.
        /// </summary>
        Ready
    }
}
