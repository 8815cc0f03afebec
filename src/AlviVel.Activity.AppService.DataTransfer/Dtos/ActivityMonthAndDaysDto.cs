/*
 * Pairs a legacy month record with its legacy day records, and is marked obsolete in favour of
 * ActivityMonthDto.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Legacy.DTO;

namespace AlviVel.Activity.AppService.DataTransfer.Dtos
{
    [Obsolete("Use ActivityMonthDto instead")]
    public class ActivityMonthAndDaysDto
    {
        public ActivityMonth Month { get; set; }
        public IEnumerable<ActivityDay> Days { get; set; }
    }
}
