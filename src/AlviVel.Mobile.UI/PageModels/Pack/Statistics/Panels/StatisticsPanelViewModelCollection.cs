/*
 * List of statistics panels in a fixed order: newest dog, then popular names, then popular breeds.
 * The three panels arrive through the constructor and are added in that order, so anything that
 * enumerates the list sees them in that sequence.
 */
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.MostPopularBreeds;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.MostPopularNames;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.NewestDogs;
using System.Collections.Generic;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels
{
    public class StatisticsPanelViewModelCollection : List<IStatisticsPanelViewModel>, IStatisticsPanelViewModelCollection
    {
        public StatisticsPanelViewModelCollection(INewestDogPanelViewModel newestDogPanel,
                                                  IPopularNamesPanelViewModel popularNamesPanel,
                                                  IPopularBreedsPanelViewModel popularBreedsPanel)
        {
            Add(newestDogPanel);
            Add(popularNamesPanel);
            Add(popularBreedsPanel);
        }
    }
}
