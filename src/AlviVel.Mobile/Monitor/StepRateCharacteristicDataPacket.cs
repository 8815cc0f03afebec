/*
 * Decodes one step-rate characteristic value into step points spaced StampsPerMeasurement stamps
 * apart. The first two bytes give a base stamp, and each later byte becomes one StepPoint whose
 * count comes from MiniFloat8. Decoding happens once in the constructor, and the properties expose
 * the results.
 */
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Utilities;
using System;
using System.Collections.Generic;

namespace AlviVel.Mobile.Monitor
{
    public class StepRateCharacteristicDataPacket
    {
        /// <summary>
        /// Stamps between two consecutive measurements of a packet.
        /// </summary>
        public const int StampsPerMeasurement = 6;

        private readonly List<StepPoint> _stepData;

        private readonly ushort _startStamp;

        public StepRateCharacteristicDataPacket(byte[] stepRateCharacteristicValue, Guid monitorId)
        {
            // A two-byte value passes this check and yields no points, so EndStamp equals
            // StartStamp.
            if (stepRateCharacteristicValue.Length < 2)
            {
                throw new ArgumentOutOfRangeException("stepRateCharacteristicValue");
            }

            _startStamp = BitConverter.ToUInt16(stepRateCharacteristicValue, 0);

            int i;
            ushort stamp = _startStamp;
            _stepData = new List<StepPoint>();
            for (i = 2; i < stepRateCharacteristicValue.Length; i++)
            {
                // The stamp advances before each point is added, so no point sits on the base
                // stamp. For base 100 with three bytes, the points fall at 106, 112 and 118.
                stamp += StampsPerMeasurement;
                ushort steps = MiniFloat8.ToUInt16(stepRateCharacteristicValue[i]);

                _stepData.Add(new StepPoint(stamp, steps, monitorId));
            }
        }

        public List<StepPoint> StepData
        {
            get { return _stepData; }
        }

        public ushort StartStamp
        {
            get { return _startStamp; }
        }

        /// <summary>
        /// The stamp of the last stored point; the stored points start 6 after the start stamp.
        /// </summary>
        public ushort EndStamp
        {
            // For base 100 and three points: 100 + 3 × 6 = 118. The ushort cast wraps sums past
            // 65535.
            get { return (ushort)(_startStamp + _stepData.Count * StampsPerMeasurement); }
        }

        public override string ToString()
        {
            string description = "";
            description += "Time: " + StartStamp + " - " + EndStamp + ".\n";
            description += "Steps: " + _stepData.Count + "points.\n";
            return description;
        }
    }
}
