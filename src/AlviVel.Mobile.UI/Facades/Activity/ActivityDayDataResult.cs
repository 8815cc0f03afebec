/*
 * Read-only result for one dog's activity day, pairing the dog id, a data status and the day
 * model; being both EventArgs and IMessage, it can travel through an event or through the
 * messenger.
 */
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Time;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using System;
using AlviVel.Mobile.Facades.Activity;

namespace AlviVel.Mobile.UI.Facades.Activity
{
    public class ActivityDayDataResult : EventArgs, IMessage
    {
        private readonly Guid _dogId;
        private readonly ActivityDataStatus _status;
        private readonly Models.ActivityDay _data;

        public ActivityDayDataResult(Guid dogId, ActivityDataStatus status, Models.ActivityDay data)
        {
            _dogId = dogId;
            _status = status;
            _data = data;
        }

        public Guid DogId => _dogId;

        public ActivityDataStatus Status => _status;

        public Models.ActivityDay Data => _data;
    }
}
