/*
 * Keeps one DatabaseState per database file path for the whole process, behind a lazily created
 * singleton. Both methods key on the connection factory's DbFilePath, so separate factories
 * pointing at the same file share one state. ChangeState stores the new value and then raises
 * StateChanged, and GetState reports NotInitialised for a path that was never recorded.
 */
using System;
using System.Collections.Concurrent;
using AlviVel.Common.Logging;

namespace AlviVel.Common.Client.SQLite;

internal class DatabaseStateMachine : IDatabaseStateMachine
{
    #region Data members
    private static readonly Lazy<IDatabaseStateMachine> StateMachine = new(() => new DatabaseStateMachine());
    /// <summary>
    /// Keys use the default case-sensitive string comparison, so two differently spelled paths to
    /// the same file are tracked as separate entries.
    /// </summary>
    private static readonly ConcurrentDictionary<string, DatabaseState> DatabaseStates = [];
    #endregion Data members

    #region Constructor(s)
    private DatabaseStateMachine()
    {
    }
    #endregion Constructor(s)

    #region Properties
    public static IDatabaseStateMachine Instance => StateMachine.Value;

    #endregion Properties

    #region Method(s)
    public DatabaseState GetState(ISqLiteConnectionFactory connectionFactory)
    {
        if (connectionFactory is null)
        {
            throw new ArgumentNullException(nameof(connectionFactory), "[NullGuard] connectionFactory is null.");
        }
        return DatabaseStates.TryGetValue(connectionFactory.DbFilePath, out DatabaseState databaseState) ?
            databaseState : DatabaseState.NotInitialised;
    }

    public void ChangeState(ISqLiteConnectionFactory connectionFactory, DatabaseState state)
    {
        if (connectionFactory is null)
        {
            throw new ArgumentNullException(nameof(connectionFactory), "[NullGuard] connectionFactory is null.");
        }
        var databasePath = connectionFactory.DbFilePath;
        // The update delegate ignores the current value, so the last caller wins and no transition
        // is checked; for example, Ready can go straight back to NotInitialised.
        DatabaseStates.AddOrUpdate(
            databasePath,
            state,
            (s, currentState) => state);

        // Raised on the calling thread after the store, even when the new state equals the old
        // one.
        StateChanged?.Invoke(this, new StateMachineEventArgs(databasePath, state));
    }
    #endregion Method(s)

    #region Events
    public event EventHandler<StateMachineEventArgs>? StateChanged;
    #endregion Events
}
