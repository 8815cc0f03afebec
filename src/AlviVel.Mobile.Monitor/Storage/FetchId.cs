/*
 * Wraps a Guid as a fetch identifier, exposed read-only through AsGuid.
 */
using System;

namespace AlviVel.Mobile.Monitor.Storage
{
    internal class FetchId
    {
        public FetchId(Guid idGuid)
        {
            AsGuid = idGuid;
        }
        
        public Guid AsGuid { get; }
    }
}
