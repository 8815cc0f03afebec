/*
 * Gets and sets the DatabaseState for a given connection factory and exposes a StateChanged event
 * carrying StateMachineEventArgs.
 */
using System;

namespace AlviVel.Mobile.Client.SqLite
{
    public interface IDatabaseStateMachine
    {
        event EventHandler<StateMachineEventArgs> StateChanged;
        DatabaseState GetState(ISqLiteConnectionFactory connectionFactory);
        void ChangeState(ISqLiteConnectionFactory connectionFactory, DatabaseState state);
    }
}
