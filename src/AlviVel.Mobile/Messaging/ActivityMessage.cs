/*
 * Carries one dog's activity and step blocks through the messenger, tagged with the source of the
 * data. Either list may be null.
 */
using System.Collections.Generic;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Messaging
{
    public class ActivityMessage : IMessage
    {
        public Dog Dog { get; set; }

        public Source From { get; set; }

        public List<ActivityBlock>? Activity { get; set; }
        public List<StepBlock>? Steps { get; set; }

        public enum Source
        {
            Local,
            Remote,
            Live,
            BluetoothFetch
        }
    }
}
