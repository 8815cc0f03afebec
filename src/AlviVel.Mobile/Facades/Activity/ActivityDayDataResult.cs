/*
 * Holds a dog id, a load status and the ActivityDay loaded for that dog, set once in the
 * constructor. As both EventArgs and IMessage, it can be raised as event data or sent as a
 * message.
 */
using System;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Facades.Activity
{
    public class ActivityDayDataResult : EventArgs, IMessage
    {
        private readonly Guid _dogId;
        private readonly ActivityDataStatus _status;
        private readonly ActivityDay _data;

        public ActivityDayDataResult(Guid dogId, ActivityDataStatus status, ActivityDay data)
        {
            _dogId = dogId;
            _status = status;
            _data = data;
        }

        public Guid DogId => _dogId;

        public ActivityDataStatus Status => _status;

        public ActivityDay Data => _data;
    }
}
