/*
 * Relative path of the location hub that real-time connections use.
 */
namespace AlviVel.Location.AppService.DataTransfer.Endpoints
{
    public static class HubConnectionEndpoints
    {
        public static string LocationHub = "/AlviVelLocationHub";
    }
}
