/*
 * Carries a database path and a state in a state-change event, so a listener can test whether the
 * event means that its own file has become Ready.
 */
using AlviVel.Common.Extensions;
using System;

namespace AlviVel.Mobile.Client.SqLite
{
    public class StateMachineEventArgs: EventArgs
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
            // This is an exact, case-sensitive string match, so two differently written paths to
            // the same file do not match.
            if (connectionFactory.DbFilePath == _dbPath)
            {
                if (_state == DatabaseState.Ready)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
