/*
 * Contract for modal navigation: push by page model type, model instance or Page, pop one or all,
 * and show an error modal built from an exception and a code.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Pages
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;
    public interface IModalService
    {
        Task Pop(bool animated = true);

        /// <summary>
        /// ExternalCode is resolved through the local alias, which pins AlviVelException to the
        /// Utilities.Exceptions type.
        /// </summary>
        Task PushErrorModal(
            Exception unexpected,
            AlviVelException.ExternalCode externalCode,
            bool animated = true);

        Task PopAll(bool animated = true);

        /// <summary>
        /// The action receives the page model typed as T, while animated defaults to true and
        /// forceAddToCache to false.
        /// </summary>
        Task Push<T>(Action<T> action = null, bool animated = true, bool forceAddToCache = false) where T : class, IBasePageModel;

        Task Push<T>(IBasePageModel basePageModel, Action<IBasePageModel> action = null, bool animated = true) where T : class, IBasePageModel;

        Task Push(Page page, bool animated = true);

        Task ForcePush<T>(Action<T> action = null, bool animated = true) where T : class, IBasePageModel;
    }
}
