/*
 * Decodes one activity characteristic value from a monitor into data points, one per payload byte.
 * The first two bytes give the stamp of the first point, and each later point takes the next
 * stamp, so StartStamp and EndStamp bracket the list. All decoding happens once in the
 * constructor, and the properties only read the stored results.
 */
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Utilities;
using System;
using System.Collections.Generic;

namespace AlviVel.Mobile.Monitor
{
    public class ActivityCharacteristicDataPacket
    {
        private readonly List<DataPoint> _activityData;

        private readonly ushort _startStamp;

        public ActivityCharacteristicDataPacket(byte[] activityCharacteristicValue, Guid monitorId)
        {
            // A value of exactly two bytes passes this check and produces an empty list.
            if (activityCharacteristicValue.Length < 2)
            {
                throw new ArgumentOutOfRangeException("activityCharacteristicValue");
            }

            // Read in the platform's byte order. The ushort stamp wraps from 65535 to 0 as it is
            // incremented.
            _startStamp = BitConverter.ToUInt16(activityCharacteristicValue, 0);

            int i;
            ushort stamp = _startStamp;
            _activityData = new List<DataPoint>();
            for (i = 2; i < activityCharacteristicValue.Length; i++)
            {
                byte inByte = activityCharacteristicValue[i];
                // The low nibble goes through MiniFloat4, and the square root of the result is
                // scaled by 16 and truncated. For example, a decoded 4 gives 2 × 16 = 32.
                byte amplitude = (byte)(Math.Sqrt(MiniFloat4.ToByte((byte)(inByte & 0x0F))) * 16d);

                List<byte> categoryCounts = new List<byte> { 0, 0, 0, 0 };
                // Bits 4–5 and bits 6–7 each select one of four categories and add 5 to it. For
                // 0xB3 the fields are 3 and 2, so each of those categories gets 5; if both fields
                // match, that category gets 10.
                categoryCounts[inByte >> 4 & 0x03] += 5;
                categoryCounts[inByte >> 6 & 0x03] += 5;

                _activityData.Add(new DataPoint(stamp, amplitude, categoryCounts[0], categoryCounts[1], categoryCounts[2], categoryCounts[3], monitorId));
                stamp++;
            }
        }

        public List<DataPoint> ActivityData
        {
            get { return _activityData; }
        }

        public ushort StartStamp
        {
            get { return _startStamp; }
        }

        public ushort EndStamp
        {
            // With no points this is one less than StartStamp.
            get { return (ushort)(_startStamp + _activityData.Count - 1); }
        }

        public override string ToString()
        {
            string description = "";
            description += "Time: " + StartStamp + " - " + EndStamp + ".\n";
            description += "Data: " + _activityData.Count + "points.\n";
            return description;
        }
    }
}
