/*
 * Stores a paired monitor model together with its dog.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;

namespace AlviVel.Mobile.Monitor.Pairing.PostProcessing
{
    public interface IMonitorSaver
    {
        Task SaveMonitorData(Models.Monitor monitor, Dog dog);
    }
}
