/*
 * Carries the user and dog ids naming the subscription to end.
 */
using System;

namespace AlviVel.Location.DataTransfer.RealTime.Dto.Grouping
{
    public class UnsubscribeRequest
    {
        public Guid UserId { get; set; }

        public Guid DogId { get; set; }
    }
}
