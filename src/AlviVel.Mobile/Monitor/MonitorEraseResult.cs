/*
 * Erase result that adds nothing to the shared status and Dog.
 */
namespace AlviVel.Mobile.Monitor
{
    public class MonitorEraseResult : BaseMonitorResult
    {
    }
}
