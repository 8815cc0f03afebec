/*
 * Supplies default user settings: en-GB culture, kilometres and kilograms as preferred units,
 * DoNotNudge left false, and a new Id on each read.
 */
using System;
using System.Globalization;
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Factories.Basic
{
    public static class UserSettingBasicFactory
    {
        public static UserSettingsBasic Default
        {
            get
            {
                // The timestamp is read once so Created and Modified hold the same value.
                var timestamp = TraceableTimestampFactory.ByAppAtNow;
                
                return new UserSettingsBasic
                {
                    Created = timestamp,
                    Modified = timestamp,
                    Culture = new CultureInfo("en-GB"),
                    DoNotNudge = false,
                    Id = Guid.NewGuid(),
                    PreferredDistanceUnit = DistanceUnit.Kilometre,
                    PreferredWeightUnit = WeightUnit.Kilogram
                };
            }
        }
    }
}
