/*
 * Contract for stack navigation: pop, pop to root, remove a given page, and push by page model
 * type, model instance or Page.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Pages
{
    public interface INavigationAnimationService
    {
        Task Pop(bool animated = true);

        Task PopToRoot(bool animated = true);

        void RemovePage(Page page);

        /// <summary>
        /// Unlike the other push overloads, this one takes no animated parameter.
        /// </summary>
        Task Push<T>(Action<T> action = null) where T : class, IBasePageModel;

        Task Push<T>(IBasePageModel basePageModel, Action<IBasePageModel> action = null, bool animated = true) where T : class, IBasePageModel;

        Task Push(Page page, bool animated = true);
    }
}
