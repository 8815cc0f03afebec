using System.Collections.Generic;

namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Message broadcast after a fetch found monitors with a low battery; it names each dog concerned.
    /// </summary>
    public class LowBatteryMessage : IMessage
    {
        public IReadOnlyList<string> DogNames { get; }

        public LowBatteryMessage(IReadOnlyList<string> dogNames)
        {
            DogNames = dogNames;
        }
    }
}
