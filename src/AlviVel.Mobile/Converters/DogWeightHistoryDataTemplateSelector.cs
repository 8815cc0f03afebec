/*
 * Chooses a list item template for weight history: one template for weight entries and one for
 * year separators.
 */
using System;
using Xamarin.Forms;
using AlviVel.Mobile.ViewModels;

namespace AlviVel.Mobile.Converters
{
    public class DogWeightHistoryDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Set from XAML. If a template is left unset, the selector returns null for the matching
        /// items.
        /// </summary>
        public DataTemplate WeightOccurrenceTemplate { get; set; }
        public DataTemplate YearSeparatorTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Null and items of any other type fall through to NotSupportedException, so the list
            // may hold only these two view model types.
            if (item != null)
            {
                if (item is DogWeightOccurrenceViewModel)
                {
                    return WeightOccurrenceTemplate;
                }
                else if (item is DogWeightYearViewModel)
                {
                    return YearSeparatorTemplate;
                }
            }
            throw new NotSupportedException();
        }
    }
}
