/*
 * Synchronously converts a TIn into a TReturn. Variance allows wider input types and narrower
 * output types.
 */
namespace AlviVel.Common.Serialisation
{    
    public interface IConvert<in TIn, out TReturn>
    {
        TReturn Convert(TIn input);
    }
}
