using System;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Models.Base;
using SQLite;
using DomainDog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// A stored day of activity for one dog. The ActivityDay table is built by hand with the
    /// composite key (Date, DogId); Date is saved through the DateTime column "Date".
    /// </summary>
    public class ActivityDay : BaseModel
    {
        private Date _date = Date.Undefined;

        public Guid DogId { get; set; }

        [Column("Date")]
        public DateTime DateDateTime
        {
            get => TimeConvert.ToDateTime(_date);
            set => _date = value.ToDate();
        }

        [Ignore]
        public Date Date
        {
            get => _date;
            set => _date = value;
        }

        public int Blocks { get; set; }

        public double AggregatedEffort { get; set; }

        public int TotalWalkMinutes { get; set; }

        public int TotalRunMinutes { get; set; }

        public int TotalPlayMinutes { get; set; }

        public int TotalRestMinutes { get; set; }

        public int TotalPotteringMinutes { get; set; }

        /// <summary>
        /// In metres.
        /// </summary>
        public double TotalDistance { get; set; }

        public int TotalCalories { get; set; }

        public int TotalSteps { get; set; }

        public double WeightKg { get; set; }

        /// <summary>
        /// The goal in minutes that the owner sees for this day.
        /// </summary>
        public int UserGoal { get; set; }

        public int RecommendedGoal { get; set; }

        /// <summary>
        /// True while the day's data is still to be fetched from the monitor.
        /// </summary>
        [Ignore]
        public bool NeedsSync { get; set; }

        /// <summary>
        /// True for a day made up locally to fill a gap, not read from storage or the server.
        /// </summary>
        [Ignore]
        public bool Generated { get; set; }

        /// <summary>
        /// Resting and pottering minutes are not counted.
        /// </summary>
        [Ignore]
        public int Activeness => TotalWalkMinutes + TotalRunMinutes + TotalPlayMinutes;

        [Ignore]
        public bool UserGoalAchieved => Activeness >= UserGoal;

        /// <summary>
        /// A day with no activity for the dog on the date, with the dog's goals for that date.
        /// </summary>
        public static ActivityDay CreateEmpty(Dog dog, Date date, ITimeNow timeNow, IMap mapper)
        {
            if (dog == null) throw new ArgumentNullException(nameof(dog));
            if (mapper == null) throw new ArgumentNullException(nameof(mapper));

            return CreateEmpty(mapper.MapTo<DomainDog>(dog), date, timeNow);
        }

        /// <summary>
        /// As above, from the domain dog.
        /// </summary>
        public static ActivityDay CreateEmpty(DomainDog dog, Date date, ITimeNow timeNow)
        {
            if (dog == null) throw new ArgumentNullException(nameof(dog));
            if (date == null) throw new ArgumentNullException(nameof(date));
            if (timeNow == null) throw new ArgumentNullException(nameof(timeNow));

            var now = timeNow.UtcNow;
            return new ActivityDay
            {
                DogId = dog.Id,
                Date = date,
                UserGoal = dog.ActivityGoal.On(date),
                RecommendedGoal = dog.ActivityGoal.GetRecommendedOn(date),
                WeightKg = dog.Weight.In(WeightUnit.Kilogram),
                CreatedAt = now,
                LastModified = now,
                Generated = true
            };
        }
    }
}
