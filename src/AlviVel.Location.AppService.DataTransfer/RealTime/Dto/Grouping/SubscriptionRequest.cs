/*
 * Mutable user and dog id pair for a subscription request.
 */
using System;

namespace AlviVel.Location.AppService.DataTransfer.RealTime.Dto.Grouping
{
    public class SubscriptionRequest
    {
        public Guid UserId { get; set; }
        public Guid DogId { get; set; }
    }
}
