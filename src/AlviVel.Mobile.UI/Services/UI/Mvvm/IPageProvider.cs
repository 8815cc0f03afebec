/*
 * Returns the Xamarin.Forms Page for a given view model.
 */
using AlviVel.Mobile.UI.ViewModels;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.UI.Mvvm
{
    public interface IPageProvider
    {
        Page ProvidePage(ViewModel viewModel);
    }
}
