/*
 * Declares Start, which takes a TimePeriod and a continueExecution predicate.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.UI.Services.Location.KeepAlive
{
    public interface ISimpleTimer
    {
        void Start(
            TimePeriod timePeriod,
            Func<bool> continueExecution);
    }
}
