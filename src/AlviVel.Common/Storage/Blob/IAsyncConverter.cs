/*
 * Asynchronously converts a TIn qualifier into a TReturn result.
 */
using System.Threading.Tasks;

namespace AlviVel.Common.Storage.Blob
{
    public interface IAsyncConverter<in TIn, TReturn>
    {
        Task<TReturn> Convert(TIn qualifier);
    }
}
