/*
 * Shows and dismisses modal pages on the current application's navigation, and runs every push and
 * pop on the main thread through the invoker. Page-model pushes get a page and its model from the
 * page finder, let the caller's action configure the model, push the page, then call
 * NavigationPushed. Push<T> first drops a request whose model type is already on top. While a
 * non-disruptable modal is showing, every Push overload puts its request in a queue instead of
 * pushing. The ModalPopped handler subscribed in the constructor calls NavigationPopped on the
 * popped model and replays that queue once a non-disruptable modal is popped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Mobile.CurrentApplication;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.UI.Extensions;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using static AlviVel.Mobile.Utilities.Exceptions.AlviVelException;

namespace AlviVel.Mobile.UI.Services.Pages
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;
    public class ModalService : IModalService
    {
        private readonly ICurrentApplication _currentApplication;
        private readonly IMainThreadInvoker _mainThreadInvoker;
        private readonly IPageFinder _pageFinder;
        /// <summary>
        /// Shared by every push path, ForcePush included, so all modal pushes run through the same
        /// ActIfNotBusy guard.
        /// </summary>
        private Common.Locking.BypassLock _modalPushingBypassLock = new Common.Locking.BypassLock();

        public ModalService(
            ICurrentApplication currentApplication,
            IMainThreadInvoker mainThreadInvoker,
            IPageFinder pageFinder
        )
        {
            _currentApplication = currentApplication;
            _mainThreadInvoker = mainThreadInvoker;
            _pageFinder = pageFinder;
            DefferedModalPushes = new Queue<Func<Task>>();

            _currentApplication.ModalPopped += OnAnyModalPopped;
        }

        /// <summary>
        /// Pushes held back while a non-disruptable modal is on top. QueueIfBlockedByNonDisruptable
        /// fills it and OnAnyModalPopped drains it in order.
        /// </summary>
        private Queue<Func<Task>> DefferedModalPushes { get; }

        /// <summary>
        /// Page model of the top modal. For a NavigationPage modal this is the model of its current
        /// page, not of the wrapper, and the null-conditional chain covers a missing navigation or
        /// modal stack.
        /// </summary>
        private Maybe.Maybe<IBasePageModel> CurrentlyActiveModal => _currentApplication
            .Navigation
            ?.ModalStack
            ?.LastOrDefault()
            .ToMaybe()
            .Select(GetPageModel);

        private static IBasePageModel GetPageModel(Page page)
        {
            // Unwrapping lets a modal pushed inside AlviVelModalNavigationPage report the model of
            // the page it shows.
            if (page is NavigationPage navigationPage)
            {
                page = navigationPage.CurrentPage;
            }
            if (page is IBasePage<IBasePageModel> xamvvmpage)
            {
                return xamvvmpage.GetPageModel();
            }
            else
            {
                // A top modal that is still not a Xamvvm page after unwrapping fails here instead
                // of giving an empty result.
                throw new InvalidOperationException($"Expected Xamvvm page, got {page.GetType()}");
            }
        }

        public async Task Pop(bool animated = true)
        {
            await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
            {
                // The count is checked on the main thread, so popping with no modal open does
                // nothing instead of calling PopModalAsync on an empty stack.
                if (_currentApplication.Navigation.ModalStack.Count > 0)
                {
                    await _currentApplication.Navigation.PopModalAsync(animated);
                }
            });
        }

        public async Task PopAll(bool animated = true)
        {
            // The count is read again after each awaited Pop, so the loop ends once the modal
            // stack is empty. With no modal open it does nothing.
            while (_currentApplication.Navigation.ModalStack.Count > 0)
            {
                await Pop(animated);
            }
        }

        private bool QueueIfBlockedByNonDisruptable(Func<Task> deferredPush)
        {
            // If there's a non-disruptable on top, we don't let the new push go ahead:
            // Instead, we queue it so it can be instantiated afterwards.
            if (CurrentlyActiveModal.HasValue && CurrentlyActiveModal.Value is INonDisruptableModal)
            {
                // The queued delegate calls the original Push overload again, so on replay it goes
                // through every check afresh and can be queued again.
                DefferedModalPushes.Enqueue(deferredPush);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example: with a FooPageModel modal on top, pushing FooPageModel gives false and Push
        /// returns without doing anything, unless FooPageModel implements IChainableWithSameType,
        /// which always allows it. Because &amp;&amp; binds tighter than ||, a match by either the
        /// model type or the page type blocks the push.
        /// </summary>
        private bool TypeOfPageCanBePushed(Type typeOfNewPage) => !(
            CurrentlyActiveModal.HasValue && CurrentlyActiveModal.Value.GetType() == typeOfNewPage
            // A navigation page model's modal is its navigation page, whose model CurrentlyActiveModal looks past.
            || typeof(IBasePage<>).MakeGenericType(typeOfNewPage).IsInstanceOfType(_currentApplication.Navigation?.ModalStack?.LastOrDefault())
        ) || typeOfNewPage
            .GetInterfaces()
            .Contains(typeof(IChainableWithSameType));

        public async Task Push<T>(Action<T> action = null, bool animated = true, bool forceAddToCache = false)
            where T : class, IBasePageModel
        {
            // The duplicate check runs before the non-disruptable check, so a duplicate request is
            // dropped, not queued.
            if (!TypeOfPageCanBePushed(typeOfNewPage: typeof(T)))
                return;

            bool blocked = QueueIfBlockedByNonDisruptable(
                deferredPush: async () => await Push(action, animated, forceAddToCache)
            );

            if (blocked)
                return;

            await PushInner(action, animated, forceAddToCache);
        }

        /// <summary>
        /// Skips both the duplicate-type check and the non-disruptable queue, but still goes
        /// through the shared lock and the main thread. It never takes the page from the cache.
        /// </summary>
        public async Task ForcePush<T>(Action<T> action = null, bool animated = true)
            where T : class, IBasePageModel
        {
            await PushInner(action, animated);
        }

        private async Task PushInner<T>(Action<T> action = null, bool animated = true, bool forceAddToCache = false)
            where T : class, IBasePageModel
        {
            await _modalPushingBypassLock.ActIfNotBusy(async () =>
            {
                await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
                {
                    // forceAddToCache picks the finder's cached-instance method instead of a plain
                    // new instance.
                    var instanceOfPage = forceAddToCache ? _pageFinder.GetPageAsNewCachedInstance<T>() : _pageFinder.GetPageAsNewInstance<T>();

                    Page page = instanceOfPage as Page;

                    T basePageModel = _pageFinder.GetPageModel(instanceOfPage);

                    // Root models of a navigation flow are wrapped in AlviVelModalNavigationPage,
                    // so the wrapper, not the page itself, becomes the modal.
                    if (basePageModel is INavigationRootPageModel)
                    {
                        page = new AlviVelModalNavigationPage(page);
                    }

                    // The action configures the model before the page is pushed. NavigationPushed
                    // is called only after PushModalAsync completes.
                    action?.Invoke(basePageModel);
                    await _currentApplication.Navigation.PushModalAsync(page.UseBackgroundColourForSettingBackground(), animated);
                    if (basePageModel is BasePageModel concreteBasePageModel)
                    {
                        concreteBasePageModel.NavigationPushed();
                    }
                });
            });
        }

        /// <summary>
        /// Raw pages skip the duplicate-type check but still wait in the queue while a
        /// non-disruptable modal is on top.
        /// </summary>
        public async Task Push(Page page, bool animated = true)
        {
            bool blocked = QueueIfBlockedByNonDisruptable(
                deferredPush: async () => await Push(page, animated)
            );
            if (blocked)
                return;

            await _modalPushingBypassLock.ActIfNotBusy(async () =>
            {
                await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
                {
                    await _currentApplication.Navigation.PushModalAsync(page.UseBackgroundColourForSettingBackground(), animated);
                });
            });
        }

        /// <summary>
        /// Reuses an existing model, so there is no duplicate-type check. The action runs on the
        /// model before the page is built, and the cast to T throws InvalidCastException if the
        /// model is not a T.
        /// </summary>
        public async Task Push<T>(IBasePageModel basePageModel, Action<IBasePageModel> action = null, bool animated = true)
            where T : class, IBasePageModel
        {
            bool blocked = QueueIfBlockedByNonDisruptable(
                deferredPush: async () => await Push<T>(basePageModel, action, animated)
            );

            if (blocked)
                return;

            await _modalPushingBypassLock.ActIfNotBusy(async () =>
             {
                 await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
                 {
                     action?.Invoke(basePageModel);

                     var pageAsNewInstance = _pageFinder.GetPageAsNewInstance((T)basePageModel);

                     await _currentApplication.Navigation.PushModalAsync((pageAsNewInstance as Page).UseBackgroundColourForSettingBackground());
                     if (basePageModel is BasePageModel concreteBasePageModel)
                     {
                         concreteBasePageModel.NavigationPushed();
                     }
                 });
             });
        }

        /// <summary>
        /// Because this goes through Push&lt;ErrorPageModel&gt;, an error modal is dropped when one
        /// is already on top, and it is queued while a non-disruptable modal is showing.
        /// </summary>
        public async Task PushErrorModal(Exception unexpected, ExternalCode externalCode, bool animated = true)
        {
            await this.Push<ErrorPageModel>(
                errorModal =>
                {
                    // The exception's own code wins over externalCode when it is a
                    // AlviVelException.
                    int errorcode = (int)externalCode;
                    if (unexpected is AlviVelException alviVelException)
                        errorcode = (int)alviVelException.Code;

                    errorModal.Report(unexpected.Message, errorcode, true);
                },
                animated
            );
        }

        /// <summary>
        /// Only popped pages whose binding context is a BasePageModel get NavigationPopped. The
        /// queue is replayed only when that model is also an INonDisruptableModal.
        /// </summary>
        private async void OnAnyModalPopped(object sender, ModalPoppedEventArgs e)
        {
            await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
            {
                var page = e.Modal;
                if (page.BindingContext is BasePageModel concreteBasePageModel)
                {
                    concreteBasePageModel.NavigationPopped();
                    if (page.BindingContext is INonDisruptableModal)
                    {
                        // Take a copy and clear the queue before replaying. A replayed push that
                        // is blocked again, for example by a non-disruptable modal pushed earlier
                        // in the same replay, goes into the fresh queue and waits for the next pop
                        // instead of being looped over here.
                        var currentModalPushes = DefferedModalPushes.ToArray();
                        DefferedModalPushes.Clear();
                        foreach (var pushFunction in currentModalPushes)
                        {
                            await pushFunction();
                        }
                    }
                }
            });
        }
    }
}
