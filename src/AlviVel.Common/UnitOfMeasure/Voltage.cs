/*
 * An immutable, non-negative voltage held as whole millivolts, with equality based on that
 * integer.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.UnitOfMeasure
{
    [TypeQualifierAlias("Voltage")]
    public class Voltage
    {
        [JsonConstructor]
        private Voltage(int millivolts)
        {
            if (millivolts < 0)
                throw new ArgumentException("Voltage cannot be negative");

            this.InMillivolts = millivolts;
        }

        /// <summary>
        /// This is serialised as "Millivolts", which matches the JsonConstructor parameter, so
        /// deserialisation also rejects negative values.
        /// </summary>
        [JsonProperty("Millivolts")]
        public int InMillivolts { get; }

        /// <summary>
        /// Dividing by 1000d keeps the fraction: 1500 mV gives 1.5 V.
        /// </summary>
        [JsonIgnore]
        public double InVolts => this.InMillivolts / 1000d;

        public static Voltage FromMillivolts(int millivolts) => new Voltage(millivolts);

        /// <summary>
        /// Equals and GetHashCode both use InMillivolts, so equal instances hash the same.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is Voltage voltage && InMillivolts == voltage.InMillivolts;

        /// <summary>
        /// Equal millivolt values give equal hashes.
        /// </summary>
        public override int GetHashCode() => InMillivolts;
    }
}
