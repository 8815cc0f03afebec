/*
 * Carries the user and dog ids a client sends when subscribing.
 */
using System;

namespace AlviVel.Location.DataTransfer.RealTime.Dto.Grouping
{
    public class SubscriptionRequest
    {
        public Guid UserId { get; set; }

        public Guid DogId { get; set; }            
    }
}
