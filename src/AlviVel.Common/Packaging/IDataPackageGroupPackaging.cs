using AlviVel.Common.DataTransfer;

namespace AlviVel.Common.Packaging
{
    /// <summary>
    /// Packs lists into a DataPackageGroup and unpacks one back into objects.
    /// </summary>
    public interface IDataPackageGroupPackaging : IPack<DataPackageGroup>, IObjectUnpacker<DataPackageGroup>
    {
    }
}
