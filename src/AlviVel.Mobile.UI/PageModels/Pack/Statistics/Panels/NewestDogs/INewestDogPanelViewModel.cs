/*
 * An empty extension of IStatisticsPanelViewModel, distinct from it only by type.
 */
namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.NewestDogs
{
    public interface INewestDogPanelViewModel : IStatisticsPanelViewModel
    {
    }
}
