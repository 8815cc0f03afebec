/*
 * Base result for monitor operations: one of many outcome statuses plus the Dog involved. Erase,
 * pair and sync results extend it with their own fields.
 */
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Monitor
{
    public class BaseMonitorResult
    {
        public enum Status
        {
            Success,
            
            TimeOut,

            Waiting,

            NotFound,

            NotOwner,

            Mismatch,

            AlreadyPairedMyDog,

            AlreadyPairedOtherDog,

            Failure,

            NeedsRepairing,

            RePaired,

            LinkedToAnotherDog,
        }

        public Status Result { get; set; }

        public Dog Dog { get; set; }
    }
}
