/*
 * Picks the statistics panel template according to the interface the panel view model implements:
 * newest dogs, popular names or popular breeds.
 */
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.MostPopularBreeds;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.MostPopularNames;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.NewestDogs;

using System;

using Xamarin.Forms;

namespace AlviVel.Mobile.UI.DataTemplateSelectors
{
    public class StatisticsPanelDataTemplateSelector
        : DataTemplateSelector
    {
        public DataTemplate NewDogsTemplate { get; set; }

        public DataTemplate PopularNamesTemplate { get; set; }

        public DataTemplate PopularBreedsTemplate { get; set; }

        /// <summary>
        /// Interfaces are tested in order, so a view model implementing more than one gets the
        /// first matching template. Null or any other item throws ArgumentException.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object viewModelType, BindableObject container) =>
            viewModelType switch
            {
                INewestDogPanelViewModel _ => NewDogsTemplate,
                IPopularNamesPanelViewModel _ => PopularNamesTemplate,
                IPopularBreedsPanelViewModel _ => PopularBreedsTemplate,
                _ => throw new ArgumentException($"item provided to {nameof(StatisticsPanelDataTemplateSelector)} is not of an appropriate type", nameof(viewModelType))
            };
    }
}
