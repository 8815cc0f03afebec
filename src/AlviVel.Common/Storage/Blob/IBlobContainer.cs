/*
 * Lists a container's Azure Storage blobs asynchronously. The list can optionally be narrowed by a
 * non-empty prefix, which is passed as a Maybe.
 */
using Microsoft.WindowsAzure.Storage.Blob;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Common.Storage.Blob
{
    public interface IBlobContainer
    {
        Task<IList<ICloudBlob>> GetBlobs(Maybe<NonEmptyString> prefix);
    }
}
