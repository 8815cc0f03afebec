/*
 * Supplies the path the location hub connection is made on.
 */
namespace AlviVel.Location.DataTransfer.Endpoints
{
    public static class HubConnectionEndpoints
    {
        public static string LocationHub = "/AlviVelLocationHub";
    }
}
