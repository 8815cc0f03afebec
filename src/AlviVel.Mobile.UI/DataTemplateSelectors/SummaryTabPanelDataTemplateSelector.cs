/*
 * Selects the summary tab panel template. Activity summary view models get
 * SummaryPanelDataTemplate, and distance summary view models get TotalDistancePanelDataTemplate.
 */
using System;

using AlviVel.Mobile.UI.ViewModels.Summary.Activity;
using AlviVel.Mobile.UI.ViewModels.Summary.TotalDistance;

using Xamarin.Forms;

namespace AlviVel.Mobile.UI.DataTemplateSelectors
{
    public class SummaryTabPanelDataTemplateSelector
        : DataTemplateSelector
    {
        public DataTemplate SummaryPanelDataTemplate { get; set; }

        public DataTemplate TotalDistancePanelDataTemplate { get; set; }

        #region Overrides of DataTemplateSelector

        /// <summary>
        /// Null and any other type reach the final arm and throw ArgumentException, so every panel
        /// placed in the tab must be one of these two types.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) =>
            item switch
            {
                ActivitySummaryPanelViewModel _ => SummaryPanelDataTemplate,
                DistanceSummaryPanelViewModel _ => TotalDistancePanelDataTemplate,
                _ => throw new ArgumentException($"{nameof(item)} provided to {nameof(SummaryTabPanelDataTemplateSelector)} is not of an appropriate type", nameof(item))
            };

        #endregion
    }
}
