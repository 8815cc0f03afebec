using AlviVel.Mobile.Models;
using ModelVersion = AlviVel.Common.Shared.Enums.MonitorModelVersion;
using AlviVel.Mobile.ResultTypes;
using System;
using System.Linq;
using System.Text;

namespace AlviVel.Mobile.Monitor
{
    /// <summary>
    /// Utility methods for monitors.
    /// </summary>
    public static class MonitorUtilities
    {
        /// <summary>
        /// The three-byte prefix that GuidFromDeviceRef requires and DeviceRefFromGuid writes by
        /// default.
        /// </summary>
        public const string DefaultV2DevicePrefix = "#V2";

        /// <summary>
        /// Create a GUID from a HSH16 (Hashback) address, formatted 10:20:B6:00:00:DB
        /// </summary>
        public static Guid GuidFromDeviceAddressString(string bluetoothDeviceAddress)
        {
            // The first 10 bytes stay zero; only the address bytes are filled in.
            var testGuidBytes = new byte[16];

            //Remove colons for conversion to byte array, not valid for conversion
            var bdaWithoutColons = bluetoothDeviceAddress.Replace(":", "");
            // Every pair of hex digits becomes one byte; an odd length or non-hex text throws.
            var inputData = Enumerable
                .Range(0, bdaWithoutColons.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(bdaWithoutColons.Substring(x, 2), 16))
                .ToArray();

            //Copy from offset (placing the six bytes at end of the array in required endian order)
            inputData.CopyTo(testGuidBytes, 10);

            // 10:20:B6:00:00:DB fills bytes 10-15 in that order, which is the last group of the
            // Guid's text form.
            return new Guid(testGuidBytes);
        }

        /// <summary>
        /// Failure carries the exception message rather than throwing.
        /// </summary>
        public static ResultOrDefault<String> StringFromDeviceRef(byte[] deviceRef)
        {
            try
            {
                return ResultOrDefault<String>.Successful(Encoding.UTF8.GetString(deviceRef, 0, deviceRef.Length));
            }
            catch (Exception e)
            {
                return ResultOrDefault<String>.Failure(ResultStatus.CaughtException, e.Message);
            }
        }

        /// <summary>
        /// Decode a string of 16 V2 bytes to a Guid, current prefix of #V2.
        /// </summary>
        public static ResultOrDefault<Guid> GuidFromDeviceRef(byte[] deviceRef)
        {
            try
            {
                // 3 prefix bytes plus 16 Guid bytes make 19.
                if (deviceRef.Length != 19)
                {
                    throw new Exception("Device reference invalid, must be 19 bytes in length, inc required prefix");
                }

                var requiredPrefix = Encoding.UTF8.GetBytes(DefaultV2DevicePrefix);
                var deviceRefPrefix = deviceRef.Take(requiredPrefix.Length).ToArray();
                if (!deviceRefPrefix.SequenceEqual(requiredPrefix))
                {
                    throw new Exception("Device reference byte array does not start with required prefix");
                }

                // Keeps the last 16 bytes in their original order, which is the Guid's ToByteArray
                // layout.
                return ResultOrDefault<Guid>.Successful(new Guid(deviceRef.Reverse().Take(16).Reverse().ToArray()));
            }
            catch (Exception e)
            {
                return ResultOrDefault<Guid>.Failure(ResultStatus.CaughtException, e.Message);
            }
        }



        /// <summary>
        /// Encode a Guid to V2 bytes.
        /// </summary>
        public static ResultOrDefault<byte[]> DeviceRefFromGuid(Guid deviceRef, string prefix = DefaultV2DevicePrefix)
        {
            try
            {
                // A prefix other than the default gives a length that GuidFromDeviceRef rejects.
                return ResultOrDefault<byte[]>.Successful((Encoding.UTF8.GetBytes(prefix).Concat(deviceRef.ToByteArray())).ToArray());
            }
            catch (Exception e)
            {
                return ResultOrDefault<byte[]>.Failure(ResultStatus.CaughtException, e.Message);
            }
        }

        public static byte[] TrimSettingsBasedOnAlviVelVersion(byte[] settings, ModelVersion modelVersion)
        {
            // length for legacy monitors is 11, for others it is 13
            if (settings == null)
            {
                throw new ArgumentNullException("settings", $"Was null for monitor model: {modelVersion}");
            }
            // Versions up to 1 use 11 bytes and later ones 13; shorter arrays are returned as they
            // are.
            var expectedSize = (int)modelVersion <= 1 ? 11 : 13;
            if (settings.Length > expectedSize)
            {
                settings = settings.Take(expectedSize).ToArray();
            }
            return settings;
        }
    }
}
