/*
 * Parses a fixed six-byte characteristic into a running step total and a count for the current
 * hour. Bytes 0–3 hold the uint total and bytes 4–5 the ushort hour count, both in the platform's
 * byte order.
 */
using System;

namespace AlviVel.Mobile.Monitor
{
    public class TotalStepsAndCurrentHour
    {
        private uint _totalSteps;

        private ushort _currentHour;

        public TotalStepsAndCurrentHour(byte[] totalStepsAndCurrentHourCharacteristicValue)
        {
            if (totalStepsAndCurrentHourCharacteristicValue == null)
            {
                throw new ArgumentNullException("totalStepsAndCurrentHourCharacteristicValue");
            }
            // A null value and any length other than six are both rejected before anything is
            // read.
            if (totalStepsAndCurrentHourCharacteristicValue.Length != 6)
            {
                throw new ArgumentException("Incorrect length of characteristic.", "totalStepsAndCurrentHourCharacteristicValue");
            }

            _currentHour = BitConverter.ToUInt16(totalStepsAndCurrentHourCharacteristicValue, 4);
            _totalSteps = BitConverter.ToUInt32(totalStepsAndCurrentHourCharacteristicValue, 0);
        }

        public uint TotalSteps
        {
            get { return _totalSteps; }
        }

        public uint TotalStepsIncludingCurrentHour
        {
            // Adds the current hour's count to the stored total. For example, 1000 + 25 = 1025.
            // The uint addition wraps on overflow.
            get { return _totalSteps + _currentHour; }
        }

        public ushort CurrentHour
        {
            get { return _currentHour; }
        }
    }
}
