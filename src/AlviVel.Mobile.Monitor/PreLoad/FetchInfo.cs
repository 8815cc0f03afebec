/*
 * Pairs a MonitorInfo with a DogInfo in one read-only object, both fixed at construction.
 */
namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal class FetchInfo
    {
        public FetchInfo(MonitorInfo monitor, DogInfo dog)
        {
            Monitor = monitor;
            Dog = dog;
        }

        public MonitorInfo Monitor { get; }
        
        public DogInfo Dog { get; }
    }
}
