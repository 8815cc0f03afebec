/*
 * Returns an IBlobContainer for a named blob storage container.
 */
namespace AlviVel.Common.Storage.Blob
{
    public interface IBlobStorageClient
    {
        IBlobContainer GetContainer(string containerName);
    }
}
