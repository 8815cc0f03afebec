/*
 * Reports the first unmet prerequisite, wrapped in a Maybe that can be empty.
 */
using System.Threading.Tasks;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Prerequisites
{
    public interface IServiceCheckRunner
    {
        Task<Maybe<BluetoothPrerequisite>> FirstUnmetPrerequisite();
    }
}
