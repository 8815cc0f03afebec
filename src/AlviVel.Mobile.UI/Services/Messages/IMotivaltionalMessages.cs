/*
 * Contract that picks a message category for an activity day, then a message for that day, time
 * zone and category.
 */
using AlviVel.Mobile.Models;
using System;

namespace AlviVel.Mobile.UI.Services.Messages
{
    public interface IMotivaltionalMessages
    {
        MotivationalMessageCategory GetMessageCategory(ActivityDay day);
        string GetMessage(ActivityDay day, TimeZoneInfo timeZoneinfo, MotivationalMessageCategory messageCategory);
    }
}
