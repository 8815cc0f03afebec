/*
 * Pushes and pops pages on the current application's main navigation stack, not the modal stack.
 * Every push runs inside one shared bypass lock and on the main thread. Page-model pushes get the
 * page and model from the page finder, let the caller's action configure the model, push the page,
 * then call NavigationPushed. Unlike the modal pushes, there is no duplicate-type check and no
 * deferral queue.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Mobile.CurrentApplication;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using AlviVel.Common.Locking;
using AlviVel.Mobile.UI.Extensions;

namespace AlviVel.Mobile.UI.Services.Pages
{
    public class NavigationAnimationService : INavigationAnimationService
    {
        private readonly ICurrentApplication _currentApplication;
        private readonly IMainThreadInvoker _mainThreadInvoker;
        private readonly IPageFinder _pageFinder;
        private BypassLock _navigationBypassLock = new BypassLock();

        public NavigationAnimationService(
            ICurrentApplication currentApplication,
            IMainThreadInvoker mainThreadInvoker,
            IPageFinder pageFinder
        )
        {
            _currentApplication = currentApplication;
            _mainThreadInvoker = mainThreadInvoker;
            _pageFinder = pageFinder;
        }

        public async Task Pop(bool animated = true)
        {
            await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
            {
                // The count is read on the main thread before PopAsync, so popping an empty stack
                // does nothing.
                if (_currentApplication.Navigation.NavigationStack.Count > 0)
                {
                    await _currentApplication.Navigation.PopAsync(animated);
                }
            });
        }

        public async Task PopToRoot(bool animated = true)
        {
            await _currentApplication.Navigation.PopToRootAsync(animated);
        }

        public void RemovePage(Page page)
        {
            // Removing a page that is not on the navigation stack does nothing.
            if (_currentApplication.Navigation.NavigationStack.Contains(page))
                _currentApplication.Navigation.RemovePage(page);
        }

        /// <summary>
        /// Always animated, because PushInner's default for animated is used.
        /// </summary>
        public async Task Push<T>(Action<T> action = null)
            where T : class, IBasePageModel
        {
            await PushInner(action);
        }

        public async Task Push<T>(IBasePageModel basePageModel, Action<IBasePageModel> action = null, bool animated = true)
            where T : class, IBasePageModel
        {
            await _navigationBypassLock.ActIfNotBusy(async () =>
             {
                 await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
                 {
                     action?.Invoke(basePageModel);

                     // The cast to T throws InvalidCastException if basePageModel is not a T, and
                     // by then the action has already run on the model.
                     var pageAsNewInstance = _pageFinder.GetPageAsNewInstance((T)basePageModel);

                     await _currentApplication.Navigation.PushAsync((Page)pageAsNewInstance, animated);
                     if (basePageModel is BasePageModel concreteBasePageModel)
                     {
                         concreteBasePageModel.NavigationPushed();
                     }
                 });
             });
        }
        public async Task Push(Page page, bool animated = true)
        {
            await _navigationBypassLock.ActIfNotBusy(async () =>
            {
                await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
                {
                    await _currentApplication.Navigation.PushAsync(page, animated);
                });
            });
        }

        private async Task PushInner<T>(Action<T> action = null, bool animated = true)
            where T : class, IBasePageModel
        {
            await _navigationBypassLock.ActIfNotBusy(async () =>
            {
                await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
                {
                    var instanceOfPage = _pageFinder.GetPageAsNewInstance<T>();
                    T basePageModel = _pageFinder.GetPageModel(instanceOfPage);

                    // Runs before PushAsync, so the model is configured before the page is shown.
                    // NavigationPushed follows only after the push completes.
                    action?.Invoke(basePageModel);

                    await _currentApplication.Navigation.PushAsync((Page)instanceOfPage, animated);
                    if (basePageModel is BasePageModel concreteBasePageModel)
                    {
                        concreteBasePageModel.NavigationPushed();
                    }
                });
            });
        }
    }
}
