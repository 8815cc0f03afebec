/*
 * Carries a trigger event for a dog: its TriggerType flags, a nullable UserId and an optional
 * earliest UTC time.
 */
using System;
using AlviVel.AwardService.Core.Awarding;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class TriggerDto
    {
        public TriggerType TriggerType { get; set; }
        public Guid? UserId { get; set; }
        public Guid DogId { get; set; }
        public Maybe<UtcTime> EarliestUtcTime { get; set; }
    }
}
