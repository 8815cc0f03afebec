/*
 * Represents a month as a list of day DTOs plus month-level fields. JsonObject makes Newtonsoft
 * write it as an object rather than a JSON array, and opt-in means only the marked properties
 * appear, so the days travel through ActivityDays.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.Time;

namespace AlviVel.Activity.AppService.DataTransfer.Dtos
{
    /// <summary>
    /// ActivityMonth and ActivityDay DTO are both through this single DTO.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ActivityMonthDto : List<ActivityDayDto>
    {
        [JsonProperty]
        public string FormattedDate { get; set; }
        [JsonProperty]
        public int ExerciseGoalsMet { get; set; }
        [JsonProperty]
        public Date Date { get; set; }
        [JsonProperty]
        public ActivityDayDto[] ActivityDays
        {
            get => ToArray();
            // Setting appends to whatever the list already holds rather than replacing it, and a
            // null array adds nothing.
            set => AddRange(value ?? Array.Empty<ActivityDayDto>());
        }
    }
}
