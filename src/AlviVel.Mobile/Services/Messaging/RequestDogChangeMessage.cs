/*
 * Message carrying the id of the dog to switch to; Guid.Empty passes through without a check.
 */
using System;
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Services.Messaging
{
    public class RequestDogChangeMessage : IMessage
    {
        public Guid DogId { get; set; }

        public RequestDogChangeMessage(Guid dogId) => DogId = dogId;
    }
}
