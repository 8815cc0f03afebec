/*
 * Adds no members; it differs from IStatisticsPanelViewModel only by type.
 */
namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.MostPopularBreeds
{
    public interface IPopularBreedsPanelViewModel : IStatisticsPanelViewModel
    {
    }
}
