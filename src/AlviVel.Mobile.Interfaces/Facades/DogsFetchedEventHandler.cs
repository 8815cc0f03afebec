/*
 * Handler for dog fetch results that takes the event data but no sender.
 */
namespace AlviVel.Mobile.Interfaces.Facades
{
    public delegate void DogsFetchedEventHandler(DogsFetchedEventArgs e);
}
