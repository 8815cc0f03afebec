/*
 * Wraps a dog's activity history, the dog's id and where the data came from into event arguments.
 * The constructor requires timeNow. When no history is given, it builds an empty one from the dog,
 * or from a new Dog if the dog is null.
 */
using AlviVel.Common.Time;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlviVel.Mobile.Facades.Activity
{
    public class ActivityDataEventArgs : EventArgs
    {
        private readonly DogsActivityHistory _dogsActivity;
        private readonly Guid _dogId;

        public enum EventStatus { Local, Remote, SyncDataMerged };

        public ActivityDataEventArgs(Dog dog, DogsActivityHistory dogsActivity, EventStatus status, ITimeNow timeNow, IMap mapper)
        {
            if (timeNow == null)
                throw new ArgumentNullException("timeNow");

            _dogsActivity = dogsActivity ?? new DogsActivityHistory(dog ?? new Dog(), new List<ActivityMonthAndDays>(), timeNow, mapper);

            // A null dog leaves the id as Guid.Empty, which makes Success false.
            _dogId = dog?.Id ?? Guid.Empty;

            Status = status;
        }

        public DogsActivityHistory Data => _dogsActivity;

        public Guid DogId => _dogId;
        /// <summary>
        /// True only when the history holds at least one activity entry and a dog id was supplied.
        /// </summary>
        public bool Success => _dogsActivity.Activity.Any() && !_dogId.Equals(Guid.Empty);

        public EventStatus Status { get; }
    }
}
