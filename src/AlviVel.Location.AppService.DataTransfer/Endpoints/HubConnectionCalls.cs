/*
 * Holds the method names shared by client and hub for real-time monitor updates: Invocation names
 * are called on the hub, and Listeners names are handlers for server messages.
 */
namespace AlviVel.Location.AppService.DataTransfer.Endpoints
{
    public static class HubConnectionCalls
    {
        public static class Invocation
        {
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
