// Stand-in for the Plugin.BLE package: the simulated AlviVel monitor, its state and its answers.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Plugin.BLE.Simulation
{
    /// <summary>
    /// One AlviVel collar monitor (model PP06) as the monitor code in AlviVel.Mobile.Monitor talks to it.
    /// Link: a 6-byte connection key written there is this connection's key; 0x04 ends it. Reading
    /// it gives the link state: without a key, 0 (not linked) or 2 (linked to some device); with a
    /// key, 1 (ready to be linked), 3 (linked with this key) or 4 (linked with another key).
    /// Device: a device reference written while a key is held links the monitor with that key and
    /// starts its stamp count; 127 erases the link.
    /// Activity and Steps: each read gives a chunk of a 2-byte little-endian start stamp followed
    /// by up to 18 values; writing 6 acknowledges the chunk so the next read goes on from there,
    /// and a chunk of the 2-byte stamp alone ends the data. A stamp is ten minutes since linking;
    /// activity has one byte per stamp (amplitude code in the low nibble, two activity categories
    /// in bits 4-5 and 6-7), steps one mini-float count per hour (the point after the start stamp
    /// is start + 6). TotalStepsAndCurrentHour is the 4-byte total of the hourly counts and the
    /// 2-byte count of the hour in progress. Battery is 2 bytes of millivolts
    /// (CrossBluetoothLE.SimulatedBatteryMillivolts). The Device
    /// Information strings give model, serial number (the IEEE address), firmware and hardware.
    /// </summary>
    internal class SimulatedMonitor
    {
        public const string Name = "AlviVel";

        public static readonly Guid AlviVelService = new Guid("FF4BF000-514E-4571-BCD8-61FE606A1BF3");
        public static readonly Guid DeviceInformationService = Standard(0x180A);

        private static readonly Guid Link = AlviVel(0xF001);
        private static readonly Guid Status = AlviVel(0xF002);
        private static readonly Guid Settings = AlviVel(0xF003);
        private static readonly Guid TotalStepsAndCurrentHour = AlviVel(0xF004);
        private static readonly Guid Activity = AlviVel(0xF005);
        private static readonly Guid Device = AlviVel(0xF006);
        private static readonly Guid BatteryLevel = AlviVel(0xF007);
        private static readonly Guid Steps = AlviVel(0xF008);
        private static readonly Guid ErrorLog = AlviVel(0xF009);
        private static readonly Guid ModelNumber = Standard(0x2A24);
        private static readonly Guid SerialNumber = Standard(0x2A25);
        private static readonly Guid FirmwareRevision = Standard(0x2A26);
        private static readonly Guid HardwareRevision = Standard(0x2A27);

        private const string ModelNumberText = "AVPP06";
        private const string SerialNumberText = "C4:7F:51:0A:11:01";
        private const string FirmwareText = "6.02";
        private const string HardwareText = "6.00";

        private const int SecondsPerStamp = 600;
        private const int StampsPerStepCount = 6;
        private const int ValuesPerChunk = 18;

        private const byte DisconnectRequest = 0x04;
        private const byte EraseRequest = 127;
        private const byte Acknowledge = 6;

        private const byte NotRegisteredNotLinked = 0;
        private const byte RegisteredReadyToBeLinked = 1;
        private const byte NotRegisteredLinkedToADevice = 2;
        private const byte RegisteredLinkedToThisDevice = 3;
        private const byte RegisteredLinkedToAnotherDevice = 4;

        private readonly object _sync = new object();

        private byte[] _linkKey;
        private byte[] _deviceReference;
        private DateTime? _linkedAtUtc;
        private byte[] _settings = new byte[0];
        private byte _status;
        private int _activitySent;
        private int _stepsSent;

        private byte[] _sessionKey;
        private int _activityPending;
        private int _stepsPending;

        /// <summary>
        /// The characteristics of a service, or null when the monitor has no such service.
        /// </summary>
        public static IReadOnlyCollection<Guid> CharacteristicsOf(Guid service)
        {
            if (service == AlviVelService)
            {
                return new[] { Link, Status, Settings, TotalStepsAndCurrentHour, Activity, Device, BatteryLevel, Steps, ErrorLog };
            }

            if (service == DeviceInformationService)
            {
                return new[] { ModelNumber, SerialNumber, FirmwareRevision, HardwareRevision };
            }

            return null;
        }

        public byte[] Read(Guid characteristic)
        {
            lock (_sync)
            {
                if (characteristic == Link) return new[] { LinkState() };
                if (characteristic == Status) return new[] { _status };
                if (characteristic == Settings) return _settings.ToArray();
                if (characteristic == TotalStepsAndCurrentHour) return StepTotals();
                if (characteristic == Activity) return ActivityChunk();
                if (characteristic == Device) return (_deviceReference ?? new byte[0]).ToArray();
                if (characteristic == BatteryLevel) return UInt16Bytes(CrossBluetoothLE.SimulatedBatteryMillivolts);
                if (characteristic == Steps) return StepsChunk();
                if (characteristic == ErrorLog) return new byte[0];
                if (characteristic == ModelNumber) return Encoding.UTF8.GetBytes(ModelNumberText);
                if (characteristic == SerialNumber) return Encoding.UTF8.GetBytes(SerialNumberText);
                if (characteristic == FirmwareRevision) return Encoding.UTF8.GetBytes(FirmwareText);
                if (characteristic == HardwareRevision) return Encoding.UTF8.GetBytes(HardwareText);
                throw new InvalidOperationException($"The monitor has no characteristic {characteristic}.");
            }
        }

        /// <summary>
        /// Writes that mean nothing to the monitor are ignored.
        /// </summary>
        public void Write(Guid characteristic, byte[] data)
        {
            lock (_sync)
            {
                if (characteristic == Link)
                {
                    _sessionKey = data.Length == 1 && data[0] == DisconnectRequest ? null : data.ToArray();
                }
                else if (characteristic == Device)
                {
                    if (data.Length == 1 && data[0] == EraseRequest)
                    {
                        Erase();
                    }
                    else if (_sessionKey != null && (_deviceReference == null || HoldsLinkKey()))
                    {
                        LinkTo(data);
                    }
                }
                else if (characteristic == Status)
                {
                    _status = data.Length > 0 ? data[0] : (byte) 0;
                }
                else if (characteristic == Settings)
                {
                    _settings = data.ToArray();
                }
                else if (characteristic == Activity && IsAcknowledge(data))
                {
                    _activitySent += _activityPending;
                    _activityPending = 0;
                }
                else if (characteristic == Steps && IsAcknowledge(data))
                {
                    _stepsSent += _stepsPending;
                    _stepsPending = 0;
                }
            }
        }

        /// <summary>
        /// Called when the device disconnects: the connection key and unacknowledged chunks are
        /// forgotten.
        /// </summary>
        public void EndSession()
        {
            lock (_sync)
            {
                _sessionKey = null;
                _activityPending = 0;
                _stepsPending = 0;
            }
        }

        private byte LinkState()
        {
            if (_sessionKey == null)
            {
                return _deviceReference == null ? NotRegisteredNotLinked : NotRegisteredLinkedToADevice;
            }

            if (_deviceReference == null)
            {
                return RegisteredReadyToBeLinked;
            }

            return HoldsLinkKey() ? RegisteredLinkedToThisDevice : RegisteredLinkedToAnotherDevice;
        }

        private bool HoldsLinkKey()
        {
            return _linkKey != null && _sessionKey != null && _linkKey.SequenceEqual(_sessionKey);
        }

        private void LinkTo(byte[] deviceReference)
        {
            _linkKey = _sessionKey.ToArray();
            _deviceReference = deviceReference.ToArray();
            _linkedAtUtc = CrossBluetoothLE.SimulatedUtcNow();
            _activitySent = 0;
            _stepsSent = 0;
            _activityPending = 0;
            _stepsPending = 0;
        }

        private void Erase()
        {
            _linkKey = null;
            _deviceReference = null;
            _linkedAtUtc = null;
            _activitySent = 0;
            _stepsSent = 0;
            _activityPending = 0;
            _stepsPending = 0;
        }

        private static bool IsAcknowledge(byte[] data)
        {
            return data.Length == 1 && data[0] == Acknowledge;
        }

        /// <summary>
        /// Whole stamps since linking; 0 while unlinked.
        /// </summary>
        private int CurrentStamp()
        {
            if (_linkedAtUtc == null)
            {
                return 0;
            }

            var seconds = (CrossBluetoothLE.SimulatedUtcNow() - _linkedAtUtc.Value).TotalSeconds;
            return seconds <= 0 ? 0 : (int) Math.Min(ushort.MaxValue, seconds / SecondsPerStamp);
        }

        private byte[] ActivityChunk()
        {
            var count = Math.Min(ValuesPerChunk, Math.Max(0, CurrentStamp() - _activitySent));
            var chunk = new List<byte>(UInt16Bytes((ushort) _activitySent));
            for (var i = 0; i < count; i++)
            {
                chunk.Add(ActivityByte(_activitySent + i));
            }

            _activityPending = count;
            return chunk.ToArray();
        }

        private byte[] StepsChunk()
        {
            var lastCounted = LastCountedStamp();
            var count = Math.Min(ValuesPerChunk, Math.Max(0, (lastCounted - _stepsSent) / StampsPerStepCount));
            var chunk = new List<byte>(UInt16Bytes((ushort) _stepsSent));
            for (var i = 1; i <= count; i++)
            {
                chunk.Add(EncodeMiniFloat(StepsInStamps(_stepsSent + (i - 1) * StampsPerStepCount, StampsPerStepCount)));
            }

            _stepsPending = count * StampsPerStepCount;
            return chunk.ToArray();
        }

        private byte[] StepTotals()
        {
            var lastCounted = LastCountedStamp();
            uint total = 0;
            for (var start = 0; start < lastCounted; start += StampsPerStepCount)
            {
                total += DecodeMiniFloat(EncodeMiniFloat(StepsInStamps(start, StampsPerStepCount)));
            }

            var currentHour = StepsInStamps(lastCounted, CurrentStamp() - lastCounted);
            var bytes = new byte[6];
            BinaryPrimitives.WriteUInt32LittleEndian(bytes.AsSpan(0, 4), total);
            BinaryPrimitives.WriteUInt16LittleEndian(bytes.AsSpan(4, 2), currentHour);
            return bytes;
        }

        /// <summary>
        /// The stamp of the latest hourly step count.
        /// </summary>
        private int LastCountedStamp()
        {
            return CurrentStamp() / StampsPerStepCount * StampsPerStepCount;
        }

        /// <summary>
        /// The dog rests from 22:00 to 06:00 UTC and otherwise moves in a repeating pattern.
        /// </summary>
        private byte ActivityByte(int stamp)
        {
            var hour = _linkedAtUtc.Value.AddSeconds((double) stamp * SecondsPerStamp).Hour;
            if (hour < 6 || hour >= 22)
            {
                return 0;
            }

            var amplitude = (stamp * 7 + 3) % 11;
            var category = amplitude < 3 ? 0 : amplitude < 7 ? 1 : 2;
            return (byte) ((category << 6) | (category << 4) | amplitude);
        }

        private ushort StepsInStamps(int start, int count)
        {
            var steps = 0;
            for (var stamp = start; stamp < start + count; stamp++)
            {
                steps += (ActivityByte(stamp) & 0x0F) * 15;
            }

            return (ushort) Math.Min(ushort.MaxValue, steps);
        }

        /// <summary>
        /// High nibble value, low nibble shift: below 16 the value stands in the high nibble with
        /// shift 0; otherwise the value is (16 + high nibble) shifted left by (low nibble - 1),
        /// rounding down.
        /// </summary>
        private static byte EncodeMiniFloat(ushort value)
        {
            if (value < 16)
            {
                return (byte) (value << 4);
            }

            var shift = 0;
            while ((value >> shift) > 31)
            {
                shift++;
            }

            return (byte) ((((value >> shift) & 0x0F) << 4) | (shift + 1));
        }

        private static uint DecodeMiniFloat(byte miniFloat)
        {
            var high = miniFloat >> 4;
            var low = miniFloat & 0x0F;
            return low == 0 ? (uint) high : (uint) ((16 | high) << (low - 1));
        }

        private static byte[] UInt16Bytes(ushort value)
        {
            var bytes = new byte[2];
            BinaryPrimitives.WriteUInt16LittleEndian(bytes, value);
            return bytes;
        }

        private static Guid AlviVel(ushort shortId)
        {
            return new Guid($"FF4B{shortId:X4}-514E-4571-BCD8-61FE606A1BF3");
        }

        private static Guid Standard(ushort shortId)
        {
            return new Guid($"0000{shortId:X4}-0000-1000-8000-00805F9B34FB");
        }
    }
}
