/*
 * One stored block of raw fetch bytes, tagged with its RawFetchDataType and linked to its fetch
 * through the FetchId Guid.
 */
using System;

namespace AlviVel.Mobile.Monitor.Storage
{
    internal class RawFetchDataEntity : Entity
    {        
        public Guid FetchId { get; set; }
        
        public RawFetchDataType Type { get; set; }
        
        public byte[] Data { get; set; }
    }
}
