/*
 * Shows a white list without separators whose rows vary in height, each row using a weight-entry
 * cell or a year-separator cell picked by a template selector, with an effect that colours the top
 * overscroll area brand grey.
 */
using AlviVel.Mobile.UI.Converters;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.DogWeightHistory
{
    public class DogWeightHistoryListView : ListView
    {
        public DogWeightHistoryListView() : base(ListViewCachingStrategy.RecycleElementAndDataTemplate)
        {
            this.HasUnevenRows = true;

            //DataTemplates are passed through the getter, so editing cannot be done on it.
            //https://stackoverflow.com/questions/35891208/xamarin-forms-listview-unevenrows-giving-inappropriate-row-height
            var template = new DogWeightHistoryDataTemplateSelector();
            // These templates are built from cell types because the RecycleElementAndDataTemplate
            // strategy reuses cells per template type.
            template.WeightOccurrenceTemplate = new DataTemplate(typeof(DogWeightOccurrenceViewCell));
            template.YearSeparatorTemplate = new DataTemplate(typeof(DogWeightYearViewCell));
            this.ItemTemplate = template;

            this.SeparatorVisibility = SeparatorVisibility.None;
            HasUnevenRows = true;
            base.BackgroundColor = Color.White;

            base.Effects.Add(new Mobile.UI.Effects.ScrollViewTopOverscrollBackgroundColourEffect() { BackgroundColor = Mobile.UI.Theme.Brand.BackgroundGrey });
        }
    }
}
