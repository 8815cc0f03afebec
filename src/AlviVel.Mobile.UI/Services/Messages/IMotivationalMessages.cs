/*
 * Declares choosing a message category for an ActivityDay and getting message text for a day, time
 * zone and category, such as the one GetMessageCategory returned.
 */
using System;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Messages
{
    public interface IMotivationalMessages
    {
        MotivationalMessageCategory GetMessageCategory(ActivityDay day);

        string GetMessage(
            ActivityDay day,
            TimeZoneInfo timeZoneinfo,
            MotivationalMessageCategory messageCategory);
    }
}
