/*
 * Holds the unable-to-quote message. Init formats the resource text with the dog's name, so Text
 * stays null until Init runs.
 */
using AlviVel.Common.Domain;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public interface IUnableToQuoteViewModel
    {
        void Init(Dog dog);
    }

    public class UnableToQuoteViewModel : IUnableToQuoteViewModel
    {
        public void Init(Dog dog)
        {
            Text =
                string.Format(InsuranceResources.UnableToQuoteText, dog.Name);
        }

        public string Text { get; set; }
    }
}
