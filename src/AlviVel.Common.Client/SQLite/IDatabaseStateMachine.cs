using System;
using NullGuard;

namespace AlviVel.Common.Client.SQLite
{
    public interface IDatabaseStateMachine
    {
        /// <summary>
        /// Raised when ChangeState moves the database to a new state.
        /// </summary>
        event EventHandler<StateMachineEventArgs> StateChanged;

        /// <summary>
        /// Return the current database state.
        /// </summary>
        DatabaseState GetState(ISqLiteConnectionFactory connectionFactory);

        /// <summary>
        /// Change the database state to the one desired.
        /// An event notification should be raised to indicate the state has changed.
        /// </summary>
        void ChangeState([AllowNull]ISqLiteConnectionFactory connectionFactory, DatabaseState state);
    }
}
