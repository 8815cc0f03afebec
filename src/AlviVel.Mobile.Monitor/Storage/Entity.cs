/*
 * Base for stored records, giving each one a settable Guid Id.
 */
using System;

namespace AlviVel.Mobile.Monitor.Storage
{
    public class Entity
    {        
        public Guid Id { get; set; }
    }
}
