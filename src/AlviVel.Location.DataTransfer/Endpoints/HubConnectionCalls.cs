/*
 * Holds the hub method names both ends must share: Invocation names are called on the hub, and
 * Listeners names are messages the hub sends back.
 */
namespace AlviVel.Location.DataTransfer.Endpoints
{
    public static class HubConnectionCalls
    {
        public static class Invocation
        {
            /// <summary>
            /// Renaming a constant changes the name on the wire, so both ends must change together.
            /// </summary>
            public const string Subscribe = "subscribeToChanges";
            public const string Unsubscribe = "unsubscribeFromChanges"; 
        }
        
        public static class Listeners
        {
            public const string MonitorChanged = "monitorChanged";
            public const string SubscriptionAcknowledged = "subscriptionAcknowledged";
        }        
    }
}
