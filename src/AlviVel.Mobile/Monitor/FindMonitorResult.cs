/*
 * Outcome of looking for a monitor, carrying the Monitor found and, when one exists, its Dog.
 */
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Monitor
{
    public class FindMonitorResult
    {
        public enum Status
        {
            FoundMonitorExistingDog,

            FoundMonitorOnly,

            NotFound,

            Failure,
        }

        public Status Result { get; set; }

        public Dog Dog { get; set; }

        public Models.Monitor Monitor { get; set; }
    }
}
