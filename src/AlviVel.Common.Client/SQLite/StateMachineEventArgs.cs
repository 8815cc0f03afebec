/*
 * Carries a database path and its state, and IsReady matches them against a connection factory's
 * file path and the Ready state.
 */
using System;

namespace AlviVel.Common.Client.SQLite
{
    public class StateMachineEventArgs : EventArgs
    {
        private readonly string _dbPath;
        private readonly DatabaseState _state;

        public StateMachineEventArgs(string dbPath, DatabaseState state)
        {
            _dbPath = dbPath;
            _state = state;
        }

        public bool IsReady(ISqLiteConnectionFactory connectionFactory)
        {
            // The string == comparison is ordinal and case-sensitive.
            return connectionFactory.DbFilePath == _dbPath && _state == DatabaseState.Ready;
        }
    }
}
