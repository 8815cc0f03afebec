/*
 * Declares an async LoadData and a settable LoadingState for statistics panels.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Services.State;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels
{
    public interface IStatisticsPanelViewModel
    {
        Task LoadData();
        LoadingState LoadingState { get; set; }
    }
}
