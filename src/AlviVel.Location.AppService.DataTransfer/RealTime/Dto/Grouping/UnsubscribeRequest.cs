/*
 * Same user and dog id pair as SubscriptionRequest, used for an unsubscribe request.
 */
using System;

namespace AlviVel.Location.AppService.DataTransfer.RealTime.Dto.Grouping
{
    public class UnsubscribeRequest
    {
        public Guid UserId { get; set; }
        public Guid DogId { get; set; }
    }
}
