/*
 * Tracks one state per SQLite database file in a single process-wide instance, keyed by the
 * connection factory's file path; ChangeState stores a state and then raises StateChanged.
 */
using System;
using System.Collections.Concurrent;

namespace AlviVel.Mobile.Client.SqLite
{
    internal class DatabaseStateMachine : IDatabaseStateMachine
    {
        public event EventHandler<StateMachineEventArgs> StateChanged;

        private DatabaseStateMachine()
        {
        }

        private static readonly Lazy<IDatabaseStateMachine> StateMachine = new Lazy<IDatabaseStateMachine>(() => new DatabaseStateMachine());
        /// <summary>
        /// Static, so states persist across callers and two factories with the same file path share
        /// one entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DatabaseState> DatabaseStates = new ConcurrentDictionary<string, DatabaseState>();

        public static IDatabaseStateMachine Instance => StateMachine.Value;

        public DatabaseState GetState(ISqLiteConnectionFactory connectionFactory)
        {
            // Paths never changed report NotInitialised rather than failing.
            return DatabaseStates.TryGetValue(connectionFactory.DbFilePath, out var state) ? state : DatabaseState.NotInitialised;
        }

        public void ChangeState(ISqLiteConnectionFactory connectionFactory, DatabaseState state)
        {
            var filepath = connectionFactory.DbFilePath;
            // Overwrites whatever state is stored, with no check of which transitions are allowed.
            DatabaseStates.AddOrUpdate(filepath, state, (s, currentState) => state);
            // Raised after storing, so a handler calling GetState sees the new state; it fires
            // even when the state is unchanged.
            StateChanged?.Invoke(this, new StateMachineEventArgs(filepath, state));
        }
    }
}
