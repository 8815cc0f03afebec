/*
 * Picks the activity summary panel template: the BestDay tab gets BestDayDataTemplate, and every
 * other ActivitySummaryTab value gets AverageDayDataTemplate.
 */
using AlviVel.Mobile.UI.ViewModels.Summary.Activity;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.DataTemplateSelectors
{
    public class ActivityPanelDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BestDayDataTemplate { get; set; }
        public DataTemplate AverageDayDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is ActivitySummaryTab activityTab)
                return activityTab == ActivitySummaryTab.BestDay ? BestDayDataTemplate : AverageDayDataTemplate;

            // Items that are not an ActivitySummaryTab, including null, throw here instead of
            // falling back to a template.
            throw new System.ArgumentException("item provided to SummaryTabPanelDataTemplateSelector is not of an appropriate type", nameof(item));
        }
    }
}
