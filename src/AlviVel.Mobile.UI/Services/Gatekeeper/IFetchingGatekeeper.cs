using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Gatekeeper
{
    /// <summary>
    /// Decides whether a fetch may go ahead, reporting its checks as it goes.
    /// </summary>
    public interface IFetchingGatekeeper : IGateKeeper<Task>
    {
    }
}
