/*
 * Builds a white, separator-free list of a dog's weight history whose rows come from a template
 * selector that picks between weight entries and year separators.
 */
using AlviVel.Mobile.Converters;
using AlviVel.Mobile.Effects;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.Views.DogWeightHistory
{
    public class DogWeightHistoryListView : ListView
    {
        /// <summary>
        /// Element-and-template recycling requires each template from the selector to be built from
        /// a cell type, as the two below are.
        /// </summary>
        public DogWeightHistoryListView() : base(ListViewCachingStrategy.RecycleElementAndDataTemplate)
        {
            HasUnevenRows = true;
            SeparatorVisibility = SeparatorVisibility.None;
            BackgroundColor = Color.White;
            
            Effects.Add(new ScrollViewTopOverscrollBackgroundColourEffect()
            {
                BackgroundColor = Brand.BackgroundGrey
            });

            ItemTemplate = new DogWeightHistoryDataTemplateSelector()
            {
                WeightOccurrenceTemplate = new DataTemplate(typeof(DogWeightOccurrenceViewCell)),
                YearSeparatorTemplate = new DataTemplate(typeof(DogWeightYearViewCell))
            };
        }
    }
}
