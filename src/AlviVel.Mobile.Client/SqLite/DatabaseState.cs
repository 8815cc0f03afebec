/*
 * Three database states, looked up per connection factory by IDatabaseStateMachine.
 */
namespace AlviVel.Mobile.Client.SqLite
{
    public enum DatabaseState
    {
        NotInitialised,
        Migrating,
        Ready
    }
}
