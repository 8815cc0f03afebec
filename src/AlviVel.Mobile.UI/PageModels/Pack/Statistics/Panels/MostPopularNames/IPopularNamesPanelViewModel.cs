/*
 * Declares nothing beyond IStatisticsPanelViewModel; only its type identity is new.
 */
namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.MostPopularNames
{
    public interface IPopularNamesPanelViewModel : IStatisticsPanelViewModel
    {
    }
}
