/*
 * Asynchronously converts one input value into a TReturn result.
 */
using System.Threading.Tasks;

namespace AlviVel.Common.Serialisation
{
    public interface IAsyncConvert<TIn, TReturn>
    {
        Task<TReturn> Convert(TIn input);
    }
}
