/*
 * Outcome of reading a device's paired name, with an optional phone reference and monitor id.
 */
using System;

namespace AlviVel.Mobile.Monitor
{
    public class DevicePairedNameResult
    {
        public enum Status
        {
            Success,
            TimeOut,
            Failure
        }

        public Status Result { get; set; }
        public string PhoneRef { get; set; }
        public Guid? MonitorId { get; set; }

        public bool HasMonitorId
        {
            get { return MonitorId != null; }
        }

        /// <summary>
        /// An empty string counts as having no phone reference, the same as null.
        /// </summary>
        public bool HasPhoneRef
        {
            get { return !String.IsNullOrEmpty(PhoneRef); }
        }
    }
}
