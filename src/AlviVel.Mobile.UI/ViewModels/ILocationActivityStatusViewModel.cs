/*
 * Status view model set up asynchronously from an optional location monitor. It exposes a settable
 * DisplayMode, message text and help-fix command.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Monitors;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.ViewModels
{
    public interface ILocationActivityStatusViewModel
    {
        Task Init(Maybe<LocationMonitor> maybeLocationMonitor);
        DisplayMode DisplayMode { get; set; }
        string Message { get; set; }
        ICommand HelpFixThisCommand { get; set; }
    }
}
