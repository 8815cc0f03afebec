/*
 * A serialisable test type with fixed default values whose equality is based on the values of its
 * data properties.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Testing
{
    [TypeQualifierAlias("Testing.TestClass")]
    public class TestClass : IIdentifiable
    {
        private static readonly Date      DefaultDate      = new Date(2018, 6, 21);
        private static readonly TimeOfDay DefaultTimeOfDay = new TimeOfDay(11, 22, 57);

        /// <summary>
        /// Compares Number, PointyNumber, VeryImportantDate, NotNow and TheUtcTime but not Id, so
        /// two instances that differ only in Id are equal; PointyNumber uses ==, so NaN never
        /// equals NaN.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TestClass x)
            {
                return Number == x.Number &&
                       PointyNumber == x.PointyNumber &&
                       EqualityComparer<Date>.Default.Equals(VeryImportantDate, x.VeryImportantDate) &&
                       EqualityComparer<TimeOfDay>.Default.Equals(NotNow, x.NotNow) &&
                       EqualityComparer<UtcTime>.Default.Equals(TheUtcTime, x.TheUtcTime);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Combines the same five properties as Equals with multiply-and-add steps, and unchecked
        /// lets the arithmetic wrap. The properties are settable, so changing one after using the
        /// object as a hash key changes its hash.
        /// </summary>
        public override int GetHashCode()
        {
            return unchecked(
                (((((1190026739 * -1521134295 + Number.GetHashCode()) * -1521134295 + PointyNumber.GetHashCode()) *
                    -1521134295 + EqualityComparer<Date>.Default.GetHashCode(VeryImportantDate)) * -1521134295 +
                  EqualityComparer<TimeOfDay>.Default.GetHashCode(NotNow)) * -1521134295 +
                 EqualityComparer<UtcTime>.Default.GetHashCode(TheUtcTime)));
        }

        public Guid Id { get; set; }

        public int Number { get; set; } = 96;

        public double PointyNumber { get; set; } = -5.1535;

        public Date VeryImportantDate { get; set; } = DefaultDate;

        public TimeOfDay NotNow { get; set; } = DefaultTimeOfDay;

        /// <summary>
        /// Defaults to 2018-06-21 11:22:57, joining the date and time that VeryImportantDate and
        /// NotNow use.
        /// </summary>
        public UtcTime TheUtcTime { get; set; } = new UtcTime(DefaultDate, DefaultTimeOfDay);
    }
}
