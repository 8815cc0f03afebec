using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.UI.Mvvm
{
    public class PageProvider : IPageProvider
    {
        public Page ProvidePage(ViewModel viewModel)
        {
            // A new page is created on each call, not taken from the cache.
            var page = (Page)XamvvmCore.CurrentFactory.GetPageAsNewInstance(viewModel.GetType());
            page.BindingContext = viewModel;
            return page;
        }
    }
}
