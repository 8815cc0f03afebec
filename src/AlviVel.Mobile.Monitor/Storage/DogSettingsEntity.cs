/*
 * Stored entity that records only a dog's id alongside its own Id.
 */
using System;

namespace AlviVel.Mobile.Monitor.Storage
{
    internal class DogSettingsEntity : Entity
    {        
        public Guid DogId { get; set; }
    }
}
