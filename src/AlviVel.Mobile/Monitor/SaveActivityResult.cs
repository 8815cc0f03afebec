/*
 * Outcome of saving activity, with counts of the activity and step blocks fetched.
 */
namespace AlviVel.Mobile.Monitor
{
    public class SaveActivityResult
    {
        public enum Status
        {
            NoActivityData,

            Success,

            TimeOut,

            Failure,
        }

        public Status Result { get; set; }

        public int ActivityBlocksFetched { get; set; }

        public int StepBlocksFetched { get; set; }
    }
}
