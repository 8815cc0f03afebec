/*
 * Builds simulated raw fetch data for monitor tests. GetRawFetchData generates a monitor buffer
 * and a second buffer one sixth as long, then splits each into stamped chunks through
 * GenerateRawMonitorBuffer. It derives a step record from the shorter buffer by decoding each byte
 * with ToUInt16 and summing the results. Activity stamps are multiplied by six, so 200 activity
 * bytes end with a stamp of 1200.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlviVel.Common.DataGeneration.MonitorData
{
    public static class MonitorDataGenerator
    {
        /// <summary>
        /// Used both to shrink the activity buffer and as its stamp multiplier.
        /// </summary>
        private const int
            NumOfActivityBlocksInStepBlock = 6; // 6 min = 10*6; 1 step block = 6 activity block

        /// <summary>
        /// With the default of 1200, the monitor buffer is 1200 bytes and the activity buffer 200
        /// bytes; blockCount is cast to ushort, so values outside 0 to 65535 wrap.
        /// </summary>
        public static (byte[][] monitorBlock, byte[][] activityBlock, byte[][] stepBlock)
            GetRawFetchData(int blockCount = 1200)
        {
            var monitorData = AlviVelMonitorDataGenerator.Generate((ushort)blockCount);
            var monitorBlock = GenerateRawMonitorBuffer(monitorData);
            var activityData = AlviVelMonitorDataGenerator.Generate((ushort)(blockCount / NumOfActivityBlocksInStepBlock));
            var activityBlock = GenerateRawMonitorBuffer(activityData, NumOfActivityBlocksInStepBlock);
            var stepBlock = GetRawStepsCurrentHourData2(activityData);

            return (monitorBlock.ToArray(), activityBlock.ToArray(), stepBlock);
        }

        /// <summary>
        /// Returns one six-byte record: 100 as a four-byte value, then the current local hour plus
        /// 100 plus the decoded sum, capped at 65535. At 14:00 with a sum of 50, the second field
        /// is 164.
        /// </summary>
        public static byte[][] GetRawStepsCurrentHourData(byte[] dataBuffer)
        {
            int sum = 0;

            dataBuffer.Select(x => ToUInt16(x))
                      .ToList()
                      .ForEach(x => sum += x);

            var currHourWithStepsAdded = Convert.ToUInt16(Math.Min(DateTime.Now.Hour + 100 + sum, ushort.MaxValue));

            var currentHour = new List<byte>(BitConverter.GetBytes(Convert.ToUInt32(100)));
            currentHour.AddRange(BitConverter.GetBytes(currHourWithStepsAdded));

            return new byte[][] { currentHour.ToArray() };
        }

        /// <summary>
        /// Returns one six-byte record: the decoded sum as a four-byte value followed by a two-byte
        /// zero, both in the host's byte order through BitConverter.
        /// </summary>
        public static byte[][] GetRawStepsCurrentHourData2(byte[] dataBuffer)
        {
            int sum = 0;

            dataBuffer.Select(x => ToUInt16(x))
                      .ToList()
                      .ForEach(x => sum += x);

            var currentSum = Convert.ToUInt32(sum);
            var currentHour = Convert.ToUInt16(0);

            var currentHourInBytes = new List<byte>(BitConverter.GetBytes(currentSum));
            currentHourInBytes.AddRange(BitConverter.GetBytes(currentHour));

            return new byte[][] { currentHourInBytes.ToArray() };
        }

        /// <summary>
        /// Splits the buffer into chunks of up to 510 data bytes, each after a two-byte stamp of
        /// its start index times stampMultiplier, and always ends with a stamp-only chunk. The
        /// stamp holds the low bytes on little-endian hosts. For 1200 bytes: stamps 0 and 510 carry
        /// 510 bytes each, stamp 1020 carries 180, then 1200 stands alone.
        /// </summary>
        public static List<byte[]> GenerateRawMonitorBuffer(byte[] dataBuffer, int stampMultiplier = 1)
        {
            var captureData = new List<byte[]>();
            var done = false;
            var streamBlockIndex = 0;

            while (!done)
            {
                var bytesLeft = dataBuffer.Length - streamBlockIndex;

                // Exactly 510 remaining bytes fall to the full-chunk branch, after which the next
                // pass adds the stamp-only chunk.
                if (bytesLeft < 510 && bytesLeft > 0)
                {
                    var stepsInBytes = new byte[bytesLeft + 2];
                    Buffer.BlockCopy(dataBuffer, streamBlockIndex, stepsInBytes, 2, stepsInBytes.Length - 2);

                    var stampBytes = BitConverter.GetBytes(streamBlockIndex * stampMultiplier);
                    stepsInBytes[0] = stampBytes[0];
                    stepsInBytes[1] = stampBytes[1];

                    captureData.Add(stepsInBytes);
                    streamBlockIndex = Convert.ToUInt16(streamBlockIndex + bytesLeft);
                }
                else if (bytesLeft == 0)
                {
                    var stepsInBytes = new byte[2];
                    var bytes = BitConverter.GetBytes(streamBlockIndex * stampMultiplier);
                    stepsInBytes[0] = bytes[0];
                    stepsInBytes[1] = bytes[1];

                    captureData.Add(stepsInBytes);
                    done = true;
                }
                else
                {
                    var stepsInBytes = new byte[512];
                    Buffer.BlockCopy(dataBuffer, streamBlockIndex, stepsInBytes, 2, stepsInBytes.Length - 2);

                    var stampBytes = BitConverter.GetBytes(streamBlockIndex * stampMultiplier);
                    stepsInBytes[0] = stampBytes[0];
                    stepsInBytes[1] = stampBytes[1];

                    captureData.Add(stepsInBytes);
                    streamBlockIndex = Convert.ToUInt16(streamBlockIndex + 510);
                }
            }

            return captureData;
        }

        /// <summary>
        /// Decodes a packed byte: the high nibble, with bit 4 added when the low nibble is nonzero,
        /// is shifted left by one less than the low nibble. So 0x23 gives 18 &lt;&lt; 2 = 72 and
        /// 0x20 gives 2, and results above 65535, such as from 0xFF, are capped.
        /// </summary>
        private static ushort ToUInt16(byte miniFloat)
        {
            int exponent = miniFloat >> 4;
            int mantissa = miniFloat & 0xF;

            if (mantissa > 0)
            {
                exponent |= 16;
                mantissa--;
            }

            var value = exponent << mantissa;
            if (value > 65535)
            {
                value = 65535;
            }

            return (ushort)value;
        }
    }
}
