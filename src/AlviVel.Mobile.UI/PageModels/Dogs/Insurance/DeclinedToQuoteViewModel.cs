/*
 * Holds the declined-to-quote message. Init formats the resource text with the dog's name, so Text
 * stays null until Init runs.
 */
using AlviVel.Common.Domain;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public interface IDeclinedToQuoteViewModel
    {
        void Init(Dog dog);
    }

    public class DeclinedToQuoteViewModel : IDeclinedToQuoteViewModel
    {
        public void Init(Dog dog)
        {
            Text = 
                string.Format(InsuranceResources.DeclinedToQuoteText, dog.Name);
        }

        public string Text { get; set; }
    }
}
