using System;
using System.Linq;
using AlviVel.Common;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Models.Fetching
{
    /// <summary>
    /// ActivityDataEventArgs
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class ActivityDataEventArgs : EventArgs
    {
        /// <summary>
        /// The dogs activity
        /// </summary>
        private readonly DogsActivityHistory _dogsActivity;

        /// <summary>
        /// The dog identifier
        /// </summary>
        private readonly Guid _dogId;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityDataEventArgs"/> class.
        /// </summary>
        public ActivityDataEventArgs(AlviVel.Common.Domain.Dog dog, DogsActivityHistory dogsActivity, EventStatus status, ITimeNow timeNow, IMap mapper)
        {
            // timeNow is checked first because it is needed to build an empty history.
            if (timeNow == null)
                throw new ArgumentNullException(nameof(timeNow));
            // A null history becomes an empty one, so Data is never null. The dog itself must not
            // be null.
            _dogsActivity = dogsActivity ?? new DogsActivityHistory(dog, new System.Collections.Generic.List<ActivityMonthAndDays>(), timeNow, mapper);
            _dogId = dog.Id;
            Status = status;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public DogsActivityHistory Data => _dogsActivity;

        /// <summary>
        /// Gets the dog identifier.
        /// </summary>
        /// <value>
        /// The dog identifier.
        /// </value>
        public Guid DogId => _dogId;

        /// <summary>
        /// Gets a value indicating whether this <see cref="ActivityDataEventArgs"/> is success.
        /// </summary>
        /// <value>
        ///   <c>true</c> if success; otherwise, <c>false</c>.
        /// </value>
        public bool Success => _dogsActivity.Activity.Any() && !_dogId.Equals(Guid.Empty);

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public EventStatus Status { get; }

        public enum EventStatus
        {
            /// <summary>
            /// Data was from a local source
            /// </summary>
            Local,
            /// <summary>
            /// Data was from a remote source
            /// </summary>
            Remote,
            /// <summary>
            /// Data was a merged version of both local and remote versions
            /// </summary>
            SyncDataMerged,
        }
    }
}
