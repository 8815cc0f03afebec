/*
 * Models a month as a list of day groups; opt-in serialization writes it as a JSON object, not as
 * an array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.Time;

namespace AlviVel.AwardService.DataTransfer.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    public class MonthDto : List<PointsTransactionDayDto>
    {
        [JsonProperty]
        public string MonthText { get; set; }
        [JsonProperty]
        public Date Month { get; set; }
        [JsonProperty]
        public int TotalPoints { get; set; }

        /// <summary>
        /// The getter copies the list into an array. The setter appends to any items already
        /// present and ignores null.
        /// </summary>
        [JsonProperty]
        public PointsTransactionDayDto[] PointsTransactionDays
        {
            get => ToArray();
            set
            {
                if (value != null)
                    AddRange(value);
            }
        }
    }
}
