/*
 * Asynchronously supplies the IPairInfo that IPairCommunicator.Pair accepts.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal interface IPairInfoProvider
    {
        Task<IPairInfo> ProvidePairInfo();
    }
}
