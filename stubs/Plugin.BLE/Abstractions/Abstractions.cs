// Stand-in for the Plugin.BLE package: scan settings and advertisement records.
namespace Plugin.BLE.Abstractions
{
    public enum ScanMode
    {
        LowLatency
    }

    public enum AdvertisementRecordType
    {
        UuidsComplete128Bit
    }

    public class AdvertisementRecord
    {
        public AdvertisementRecord(AdvertisementRecordType type, byte[] data)
        {
            Type = type;
            Data = data;
        }

        public AdvertisementRecordType Type { get; }

        public byte[] Data { get; }
    }
}
