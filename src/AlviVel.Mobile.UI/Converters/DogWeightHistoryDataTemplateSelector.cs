using AlviVel.Mobile.UI.ViewModels;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// Picks the weight history row template: a weight occurrence gets the occurrence template,
    /// every other row (a year heading) the year separator template. The same template instances
    /// are returned each time, as list view cell recycling needs.
    /// </summary>
    public class DogWeightHistoryDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate WeightOccurrenceTemplate { get; set; }

        public DataTemplate YearSeparatorTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) =>
            item is DogWeightOccurrenceViewModel ? WeightOccurrenceTemplate : YearSeparatorTemplate;
    }
}
