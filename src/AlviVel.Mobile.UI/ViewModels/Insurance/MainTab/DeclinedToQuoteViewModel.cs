/*
 * Builds the declined-to-quote text by inserting the dog's name into a localized format string.
 * Init must run before Text is read.
 */
using AlviVel.Common.Domain;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.MainTab
{
    public class DeclinedToQuoteViewModel : IDeclinedToQuoteViewModel
    {
        public void Init(Dog dog)
        {
            Text = string.Format(InsuranceResources.DeclinedToQuoteText, dog.Name);
        }

        public string Text { get; set; }
    }
}
