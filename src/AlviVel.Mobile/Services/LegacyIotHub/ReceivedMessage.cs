/*
 * Data contract for one parsed cloud-to-device message; IotHubDevice fills it from the JSON fields
 * Name, MessageId, CreatedTime and Parameters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AlviVel.Mobile.Services.LegacyIotHub
{
    [DataContract]
    public class ReceivedMessage
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string MessageId { get; set; }
        [DataMember]
        public string CreatedTime { get; set; }
        [DataMember]
        public Dictionary<string, object> Parameters { get; set; }
    }
}
