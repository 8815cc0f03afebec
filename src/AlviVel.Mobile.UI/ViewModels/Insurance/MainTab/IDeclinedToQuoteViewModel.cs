/*
 * Insurance view for a declined quote, initialised with the dog concerned.
 */
using AlviVel.Common.Domain;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.MainTab
{
    public interface IDeclinedToQuoteViewModel
    {
        void Init(Dog dog);
    }
}
