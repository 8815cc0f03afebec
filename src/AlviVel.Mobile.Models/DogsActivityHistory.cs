using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Time;
using DomainDog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// The months and days of activity held for one dog. A day missing from the history is made
    /// up as an empty day for that dog.
    /// </summary>
    public class DogsActivityHistory
    {
        private readonly Guid _dogId;
        private readonly Func<Date, ActivityDay> _createEmptyDay;

        public DogsActivityHistory(Dog dog, IEnumerable<ActivityMonthAndDays> activity, ITimeNow timeNow, IMap mapper)
            : this(dog?.Id ?? throw new ArgumentNullException(nameof(dog)), activity,
                   date => ActivityDay.CreateEmpty(dog, date, timeNow, mapper))
        {
        }

        /// <summary>
        /// As above, for the domain dog; the empty days are made from the domain dog directly.
        /// </summary>
        public DogsActivityHistory(DomainDog dog, IEnumerable<ActivityMonthAndDays> activity, ITimeNow timeNow, IMap mapper)
            : this(dog?.Id ?? throw new ArgumentNullException(nameof(dog)), activity,
                   date => ActivityDay.CreateEmpty(dog, date, timeNow))
        {
        }

        private DogsActivityHistory(Guid dogId, IEnumerable<ActivityMonthAndDays> activity, Func<Date, ActivityDay> createEmptyDay)
        {
            _dogId = dogId;
            Activity = (activity ?? Enumerable.Empty<ActivityMonthAndDays>()).ToList();
            _createEmptyDay = createEmptyDay;
        }

        public IReadOnlyList<ActivityMonthAndDays> Activity { get; }

        public IEnumerable<ActivityMonth> Months => Activity.Select(monthAndDays => monthAndDays.Month);

        public IEnumerable<ActivityDay> Days => Activity.SelectMany(monthAndDays => monthAndDays.Days ?? Enumerable.Empty<ActivityDay>());

        public bool IsForDog(Dog dog)
        {
            return dog != null && dog.Id == _dogId;
        }

        /// <summary>
        /// The held day with the given date, or a new empty day for it.
        /// </summary>
        public ActivityDay FindActivityDayOrEmptyDay(Date date)
        {
            return Days.FirstOrDefault(day => day.Date == date) ?? _createEmptyDay(date);
        }
    }
}
