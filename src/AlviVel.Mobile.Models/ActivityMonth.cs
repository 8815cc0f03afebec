using System;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models.Base;
using SQLite;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// A stored month of activity for one dog. The ActivityMonth table is built by hand with the
    /// composite key (Date, DogId); Date is the first day of the month, saved through the DateTime
    /// column "Date".
    /// </summary>
    public class ActivityMonth : BaseModel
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

        public int UserGoalsMet { get; set; }

        public int RecommendedGoalsMet { get; set; }

        /// <summary>
        /// True for a month made up locally to fill a gap, not read from storage or the server.
        /// </summary>
        [Ignore]
        public bool Generated { get; set; }

        /// <summary>
        /// A month with no activity for the dog, starting on the given date.
        /// </summary>
        public static ActivityMonth CreateEmpty(Dog dog, Date date, ITimeNow timeNow)
        {
            if (dog == null) throw new ArgumentNullException(nameof(dog));
            if (date == null) throw new ArgumentNullException(nameof(date));
            if (timeNow == null) throw new ArgumentNullException(nameof(timeNow));

            var now = timeNow.UtcNow;
            return new ActivityMonth
            {
                DogId = dog.Id,
                Date = date,
                CreatedAt = now,
                LastModified = now,
                Generated = true
            };
        }
    }
}
