/*
 * Banner view model initialised with a dog and a possible monitor type, exposing a fetch command
 * and a NeedsFetch flag.
 */
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Mobile.UI.Services.Monitors;

namespace AlviVel.Mobile.UI.ViewModels
{
    public interface IFetchBannerViewModel
    {
        void Init(Dog dog, PossibleMonitorType possibleMonitorType);
        ICommand FetchCommand { get; }
        bool NeedsFetch { get; }
    }
}
