/*
 * Builds, caches and navigates Xamarin.Forms pages for page model types. The constructor scans
 * assemblies for page classes, and the Register methods add creator delegates that CreatePage
 * consults first. CreatePage resolves the model and the page, hooks Appearing and Disappearing to
 * the model's IPageVisibilityChange, binds the model and records the pairing weakly for
 * GetPageByModel. GetPageFromCache keeps pages in a dictionary and a most-recent-first linked
 * list, both guarded by a lock on _cache. Navigation runs on the INavigation of the given page or
 * of the top page, and watches navigation pages so back-button pops also notify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Core.WithRegistration;
using AlviVel.Xamvvm.Forms.Extensions;
using Xamarin.Forms;

namespace AlviVel.Xamvvm.Forms
{
    /// <summary>
    /// Page factory for Xamarin.Forms. Each page class implementing IBasePage&lt;TPageModel&gt; is
    /// the page of that page model type; pages and page models are created through
    /// XamvvmIoC.Instance and every page gets its page model as BindingContext. Up to
    /// maxPageCacheItems pages are cached, the least recently used leaving first.
    /// </summary>
    public class XamvvmFormsFactory : IBaseFactory, IBaseFactoryWithRegistration
    {
        /// <summary>
        /// Its MainPage is the starting point for TopPage and ShownPages, and
        /// SetNewRootAndResetAsync replaces it.
        /// </summary>
        private readonly Application _application;
        /// <summary>
        /// Zero or less turns eviction off, since the eviction loop requires a positive limit.
        /// </summary>
        private readonly int _maxPageCacheItems;

        private readonly Dictionary<Type, Type> _pageTypes = new Dictionary<Type, Type>();
        /// <summary>
        /// Creators for navigation and flyout page models; CreatePage prefers them to _pageTypes.
        /// </summary>
        private readonly Dictionary<Type, Func<Page>> _pageCreators = new Dictionary<Type, Func<Page>>();
        private readonly Dictionary<Type, Func<object>> _pageModelCreators = new Dictionary<Type, Func<object>>();

        /// <summary>
        /// Maps each cache key to its node in _cacheByUse; the two always hold the same entries and
        /// change only while _cache is locked.
        /// </summary>
        private readonly Dictionary<(Type PageModelType, string CacheKey), LinkedListNode<CachedPage>> _cache =
            new Dictionary<(Type PageModelType, string CacheKey), LinkedListNode<CachedPage>>();
        /// <summary>
        /// The front holds the most recently used page; the last node is the first to be evicted.
        /// </summary>
        private readonly LinkedList<CachedPage> _cacheByUse = new LinkedList<CachedPage>();

        /// <summary>
        /// Neither the table nor the WeakReference keeps the model or the page alive, so a lookup
        /// can come back empty, and GetPageByModel then searches the shown pages.
        /// </summary>
        private readonly ConditionalWeakTable<object, WeakReference<Page>> _pagesByModel = new ConditionalWeakTable<object, WeakReference<Page>>();
        /// <summary>
        /// Used as a set of navigation pages whose pop events are already handled; the value is
        /// only a placeholder.
        /// </summary>
        private readonly ConditionalWeakTable<NavigationPage, object> _watchedNavigationPages = new ConditionalWeakTable<NavigationPage, object>();

        /// <summary>
        /// Pages are looked for in the application's assembly and in additionalPagesAssemblies;
        /// with automaticAssembliesDiscovery also in every loaded assembly that references this
        /// library. The first page found for a page model type is its page.
        /// </summary>
        public XamvvmFormsFactory(Application application, int maxPageCacheItems = 50, bool automaticAssembliesDiscovery = true,
            params Assembly[] additionalPagesAssemblies)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            _maxPageCacheItems = maxPageCacheItems;

            var assemblies = new List<Assembly> { application.GetType().Assembly };
            assemblies.AddRange(additionalPagesAssemblies ?? new Assembly[0]);
            if (automaticAssembliesDiscovery)
                assemblies.AddRange(AssembliesReferencingThisLibrary());

            // The application's assembly comes first, then the additional ones, then the
            // discovered ones, so its page classes win any duplicate; Distinct stops an assembly
            // listed twice from being scanned twice.
            foreach (var assembly in assemblies.Distinct())
                DiscoverPages(assembly);
        }

        #region Registration

        public void RegisterPage<TPageModel>(Func<TPageModel> createPageModel = null) where TPageModel : class, IBasePageModel
        {
            // Without a delegate nothing is recorded and the container builds the model; a later
            // registration of the same type replaces an earlier one.
            if (createPageModel != null)
                _pageModelCreators[typeof(TPageModel)] = createPageModel;
        }

        public void RegisterNavigationPage<TNavigationPageModel>(Func<IBasePage<IBasePageModel>> initialPage)
            where TNavigationPageModel : class, IBasePageModel
        {
            // The delegate runs for every page built, so initialPage is called again each time.
            _pageCreators[typeof(TNavigationPageModel)] = () =>
            {
                var root = (Page)initialPage();
                // A discovered page class is made by Activator with the root as its one
                // constructor argument, bypassing the container; otherwise a BaseNavigationPage
                // wraps the root.
                return _pageTypes.TryGetValue(typeof(TNavigationPageModel), out var pageType)
                    ? (Page)Activator.CreateInstance(pageType, root)
                    : new BaseNavigationPage<TNavigationPageModel>(root);
            };
        }

        public void RegisterFlyout<TFlyoutPageModel>(Func<IBasePage<IBasePageModel>> flyout, Func<IBasePage<IBasePageModel>> detail)
            where TFlyoutPageModel : class, IBasePageModel
        {
            RegisterComposite(typeof(TFlyoutPageModel), flyout, detail);
        }

        public void RegisterMasterDetail<TMasterDetailPageModel>(Func<IBasePage<IBasePageModel>> master, Func<IBasePage<IBasePageModel>> detail)
            where TMasterDetailPageModel : class, IBasePageModel
        {
            RegisterComposite(typeof(TMasterDetailPageModel), master, detail);
        }

        private void RegisterComposite(Type pageModelType, Func<IBasePage<IBasePageModel>> side, Func<IBasePage<IBasePageModel>> detail)
        {
            _pageCreators[pageModelType] = () =>
            {
                // The page class must have been discovered, else GetPageType throws; it is
                // resolved through the container.
                var page = (Page)XamvvmIoC.Instance.Resolve(GetPageType(pageModelType));
                switch (page)
                {
                    case FlyoutPage flyoutPage:
                        // Both delegates run on every build, and each result is cast to Page.
                        flyoutPage.Flyout = (Page)side();
                        flyoutPage.Detail = (Page)detail();
                        break;
                    default:
                        // The type check happens when a page is built, not when it is registered.
                        throw new XamvvmException($"{page.GetType().FullName}, the page of {pageModelType.FullName}, is not a FlyoutPage");
                }
                return page;
            };
        }

        #endregion

        #region Pages and cache

        public IBasePage<TPageModel> GetPageFromCache<TPageModel>(TPageModel pageModel = null, string cacheKey = null)
            where TPageModel : class, IBasePageModel
        {
            return (IBasePage<TPageModel>)GetPageFromCache(typeof(TPageModel), pageModel, cacheKey);
        }

        public IBasePage<IBasePageModel> GetPageFromCache(Type pageModelType, string cacheKey = null)
        {
            return (IBasePage<IBasePageModel>)GetPageFromCache(pageModelType, null, cacheKey);
        }

        public IBasePage<TPageModel> GetPageAsNewInstance<TPageModel>(TPageModel pageModel = null)
            where TPageModel : class, IBasePageModel
        {
            return (IBasePage<TPageModel>)CreatePage(PageModelTypeOf(typeof(TPageModel), pageModel), pageModel);
        }

        public IBasePage<IBasePageModel> GetPageAsNewInstance(Type pageModelType)
        {
            return (IBasePage<IBasePageModel>)CreatePage(pageModelType, null);
        }

        public IBasePage<TPageModel> GetPageByModel<TPageModel>(TPageModel pageModel) where TPageModel : class, IBasePageModel
        {
            if (pageModel == null)
                return null;

            // The recorded page counts only while it is alive and still bound to this model, since
            // Bind may have given it another model after it was recorded.
            if (_pagesByModel.TryGetValue(pageModel, out var reference) && reference.TryGetTarget(out var page)
                && ReferenceEquals(page.BindingContext, pageModel))
                return page as IBasePage<TPageModel>;

            // Fallback search of the main page, its modals and every page they hold; the cast
            // yields null when the page found serves another page model type.
            return ShownPages()
                .FirstOrDefault(p => ReferenceEquals(p.BindingContext, pageModel) && p is IBasePage<IBasePageModel>)
                as IBasePage<TPageModel>;
        }

        public void RemovePageTypeFromCache<TPageModel>() where TPageModel : class, IBasePageModel
        {
            // Key types compare exactly: a page cached by GetPageFromCache<Base> for a derived
            // model type that has its own page is keyed by the derived type, and it stays.
            RemoveFromCache(cached => cached.Key.PageModelType == typeof(TPageModel));
        }

        public void ClearPageCache()
        {
            RemoveFromCache(cached => true);
        }

        private Page GetPageFromCache(Type requestedPageModelType, object pageModel, string cacheKey)
        {
            // Pages of one type with different cache keys, such as (T, null) and (T, "second"),
            // are separate entries.
            var key = (PageModelTypeOf(requestedPageModelType, pageModel), cacheKey);

            LinkedListNode<CachedPage> node;
            lock (_cache)
            {
                if (_cache.TryGetValue(key, out node))
                {
                    _cacheByUse.Remove(node);
                    _cacheByUse.AddFirst(node);
                }
            }

            if (node != null)
            {
                // A different model passed in rebinds the cached page to it; the page itself is
                // reused.
                if (pageModel != null && !ReferenceEquals(node.Value.Page.BindingContext, pageModel))
                    Bind(node.Value.Page, pageModel);
                return node.Value.Page;
            }

            // The page is built outside the lock, so two threads missing the same key may both
            // build one; the later one replaces the earlier entry, which is then evicted and
            // notified.
            var page = CreatePage(key.Item1, pageModel);
            var evicted = new List<Page>();
            lock (_cache)
            {
                if (_cache.TryGetValue(key, out var replaced))
                {
                    _cacheByUse.Remove(replaced);
                    evicted.Add(replaced.Value.Page);
                }
                _cache[key] = _cacheByUse.AddFirst(new CachedPage(key, page));

                // With a limit of 2 and [B, A] cached, adding C gives [C, B, A]; A, now last, is
                // removed from both the list and the dictionary.
                while (_maxPageCacheItems > 0 && _cacheByUse.Count > _maxPageCacheItems)
                {
                    var last = _cacheByUse.Last;
                    _cacheByUse.RemoveLast();
                    _cache.Remove(last.Value.Key);
                    evicted.Add(last.Value.Page);
                }
            }

            // Notifications run after the lock is released, so handler code never runs while the
            // cache is locked.
            evicted.ForEach(NotifyRemovingFromCache);
            return page;
        }

        private void RemoveFromCache(Func<CachedPage, bool> predicate)
        {
            List<CachedPage> removed;
            lock (_cache)
            {
                // A snapshot is taken first, since removing nodes while enumerating the linked
                // list would throw.
                removed = _cacheByUse.Where(predicate).ToList();
                foreach (var cached in removed)
                {
                    _cacheByUse.Remove(cached);
                    _cache.Remove(cached.Key);
                }
            }

            removed.ForEach(cached => NotifyRemovingFromCache(cached.Page));
        }

        /// <summary>
        /// A page cached under several keys loses every one of them.
        /// </summary>
        private void RemovePageFromCache(Page page)
        {
            RemoveFromCache(cached => ReferenceEquals(cached.Page, page));
        }

        /// <summary>
        /// The page model's own type when a page is known for it, else the requested type.
        /// </summary>
        private Type PageModelTypeOf(Type requestedPageModelType, object pageModel)
        {
            var modelType = pageModel?.GetType();
            // With a request for Base and a model of Derived that has its own page or creator,
            // Derived is used; a model with no page of its own leaves Base.
            if (modelType != null && (_pageCreators.ContainsKey(modelType) || _pageTypes.ContainsKey(modelType)))
                return modelType;

            return requestedPageModelType;
        }

        private Page CreatePage(Type pageModelType, object pageModel)
        {
            // A given model is used as is; otherwise a RegisterPage creator or the container makes
            // one.
            var model = pageModel ?? CreatePageModel(pageModelType);

            var page = _pageCreators.TryGetValue(pageModelType, out var createPage)
                ? createPage()
                : (Page)XamvvmIoC.Instance.Resolve(GetPageType(pageModelType));

            // The handlers are static and read the BindingContext when the event fires, so a
            // rebound page forwards to its current model.
            page.Appearing += OnPageAppearing;
            page.Disappearing += OnPageDisappearing;
            // Watching here lets back-button pops inside a created navigation page notify from the
            // start.
            if (page is NavigationPage navigationPage)
                WatchNavigationPage(navigationPage);

            // Binding comes last and replaces any BindingContext the page set while being built.
            Bind(page, model);
            return page;
        }

        private object CreatePageModel(Type pageModelType)
        {
            return _pageModelCreators.TryGetValue(pageModelType, out var createPageModel)
                ? createPageModel()
                : XamvvmIoC.Instance.Resolve(pageModelType);
        }

        private void Bind(Page page, object pageModel)
        {
            page.BindingContext = pageModel;
            // AddOrUpdate makes the page bound last the one recorded for this model.
            _pagesByModel.AddOrUpdate(pageModel, new WeakReference<Page>(page));
        }

        private Type GetPageType(Type pageModelType)
        {
            if (_pageTypes.TryGetValue(pageModelType, out var pageType))
                return pageType;

            // Only the exact type is looked up; a page class found for a base model type does not
            // serve a derived one.
            throw new XamvvmException($"No page implements IBasePage<{pageModelType.FullName}>");
        }

        private void DiscoverPages(Assembly assembly)
        {
            foreach (var type in LoadableTypes(assembly))
            {
                if (type.IsAbstract || type.ContainsGenericParameters || !typeof(Page).IsAssignableFrom(type))
                    continue;

                var pageModelTypes = type.GetInterfaces()
                    .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IBasePage<>))
                    .Select(i => i.GetGenericArguments()[0])
                    // A page for an abstract page model (a base page of several flows) is never made by its model type.
                    .Where(t => !t.IsAbstract);

                foreach (var pageModelType in pageModelTypes)
                {
                    if (!_pageTypes.ContainsKey(pageModelType))
                        _pageTypes[pageModelType] = type;
                }
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // For a partly loadable assembly the exception carries the types that did load,
                // with null in place of each one that failed.
                return e.Types.Where(t => t != null);
            }
        }

        private static IEnumerable<Assembly> AssembliesReferencingThisLibrary()
        {
            // Assemblies are matched by this library's simple name, and only those already loaded
            // when the factory is constructed are seen.
            var libraryName = typeof(XamvvmFormsFactory).Assembly.GetName().Name;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == libraryName));
        }

        #endregion

        #region Navigation

        public async Task<bool> PushPageAsync<TPageModel>(IBasePage<IBasePageModel> currentPage, IBasePage<TPageModel> pageToPush,
            Action<TPageModel> executeOnPageModel = null, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            var page = (Page)pageToPush;
            var navigation = NavigationOf(currentPage as Page);

            // The action runs before the push, so the model is set up before the page appears; it
            // receives null when the page's BindingContext is not a TPageModel.
            executeOnPageModel?.Invoke(pageToPush.GetPageModel());
            // An exception from the push propagates; completion always returns true.
            await navigation.PushAsync(page, animated);

            // Looked up after the push, once the page sits in a navigation stack, so later pops
            // from that stack notify.
            WatchNavigationPage(page.GetNavigationPage());
            NotifyPushed(page);
            return true;
        }

        public async Task<bool> PushModalPageAsync<TPageModel>(IBasePage<IBasePageModel> currentPage, IBasePage<TPageModel> pageToPush,
            Action<TPageModel> executeOnPageModel = null, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            var page = (Page)pageToPush;
            var navigation = NavigationOf(currentPage as Page);

            executeOnPageModel?.Invoke(pageToPush.GetPageModel());
            await navigation.PushModalAsync(page, animated);

            // A modal is watched only when it is itself a navigation page; pages pushed inside it
            // are then covered.
            if (page is NavigationPage navigationPage)
                WatchNavigationPage(navigationPage);
            NotifyPushed(page);
            return true;
        }

        public async Task<bool> PopPageAsync<TPageModel>(IBasePage<TPageModel> page, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            var fromPage = page as Page ?? TopPage();
            // Watched before popping, because NavigationPopped comes from the Popped handler and
            // not from this method; a page outside any navigation page gets no notification.
            WatchNavigationPage(fromPage.GetNavigationPage());

            var popped = await fromPage.Navigation.PopAsync(animated);
            return popped != null;
        }

        public async Task<bool> PopModalPageAsync<TPageModel>(IBasePage<TPageModel> page, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            // Pops the top modal of that navigation, whichever page it is, and notifies it here,
            // as no handler is subscribed for modal pops.
            var popped = await NavigationOf(page as Page).PopModalAsync(animated);
            if (popped == null)
                return false;

            NotifyPopped(popped);
            return true;
        }

        public async Task<bool> PopPagesToRootAsync<TPageModel>(IBasePage<TPageModel> page, bool clearCache = false, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            var fromPage = page as Page ?? TopPage();
            WatchNavigationPage(fromPage.GetNavigationPage());

            var navigation = fromPage.Navigation;
            // Taken before the pop, which empties the stack above the root; Skip(1) leaves the
            // root out.
            var poppedPages = navigation.NavigationStack.Skip(1).ToList();
            // NavigationPopped for these pages comes from the PoppedToRoot handler.
            await navigation.PopToRootAsync(animated);

            if (clearCache)
                poppedPages.ForEach(RemovePageFromCache);
            return true;
        }

        /// <summary>
        /// A null MainPage makes the loop condition false, so a first root can be set.
        /// </summary>
        public async Task<bool> SetNewRootAndResetAsync<TPageModel>(bool clearCache = true) where TPageModel : class, IBasePageModel
        {
            // The modals shown over the old root go with it, as they do on a device.
            while (_application.MainPage?.Navigation.ModalStack.Count > 0)
                await _application.MainPage.Navigation.PopModalAsync(false);

            // Cleared before the lookup below, so the new root is built anew rather than taken
            // from the cache.
            if (clearCache)
                ClearPageCache();

            _application.MainPage = (Page)GetPageFromCache<TPageModel>();
            return true;
        }

        private INavigation NavigationOf(Page page)
        {
            return (page ?? TopPage()).Navigation;
        }

        /// <summary>
        /// The page on top of the application: its last modal, else its main page, down to the
        /// page shown inside it.
        /// </summary>
        private Page TopPage()
        {
            var mainPage = _application.MainPage
                ?? throw new XamvvmException("The application has no main page to navigate from");

            var top = mainPage.Navigation.ModalStack.LastOrDefault() ?? mainPage;
            return top.GetVisiblePage();
        }

        private IEnumerable<Page> ShownPages()
        {
            // With no main page nothing is shown, so GetPageByModel's search finds nothing.
            var mainPage = _application.MainPage;
            if (mainPage == null)
                return Enumerable.Empty<Page>();

            return new[] { mainPage }
                .Concat(mainPage.Navigation.ModalStack)
                .SelectMany(page => page.GetPageTree());
        }

        /// <summary>
        /// Pages popped from a watched navigation page, by a pop call or by its back button, get
        /// NavigationPopped.
        /// </summary>
        private void WatchNavigationPage(NavigationPage navigationPage)
        {
            // The set check stops a second subscription, which would notify each pop twice.
            if (navigationPage == null || _watchedNavigationPages.TryGetValue(navigationPage, out _))
                return;

            _watchedNavigationPages.Add(navigationPage, new object());
            navigationPage.Popped += OnNavigationPagePopped;
            navigationPage.PoppedToRoot += OnNavigationPagePoppedToRoot;
        }

        private static void OnNavigationPagePopped(object sender, NavigationEventArgs e)
        {
            NotifyPopped(e.Page);
        }

        private static void OnNavigationPagePoppedToRoot(object sender, NavigationEventArgs e)
        {
            if (e is PoppedToRootEventArgs poppedToRoot)
            {
                foreach (var page in poppedToRoot.PoppedPages)
                    NotifyPopped(page);
            }
        }

        private static void OnPageAppearing(object sender, EventArgs e)
        {
            ((sender as BindableObject)?.BindingContext as IPageVisibilityChange)?.OnAppearing();
        }

        private static void OnPageDisappearing(object sender, EventArgs e)
        {
            ((sender as BindableObject)?.BindingContext as IPageVisibilityChange)?.OnDisappearing();
        }

        private static void NotifyPushed(Page page)
        {
            (page as INavigationPushed)?.NavigationPushed();
            (page.BindingContext as INavigationPushed)?.NavigationPushed();
        }

        private static void NotifyPopped(Page page)
        {
            (page as INavigationPopped)?.NavigationPopped();
            (page.BindingContext as INavigationPopped)?.NavigationPopped();
        }

        private static void NotifyRemovingFromCache(Page page)
        {
            (page as INavigationRemovingFromCache)?.NavigationRemovingFromCache();
            (page.BindingContext as INavigationRemovingFromCache)?.NavigationRemovingFromCache();
        }

        #endregion

        /// <summary>
        /// Keeps its own key, so an eviction from the list's end can remove the matching dictionary
        /// entry.
        /// </summary>
        private sealed class CachedPage
        {
            public CachedPage((Type PageModelType, string CacheKey) key, Page page)
            {
                Key = key;
                Page = page;
            }

            public (Type PageModelType, string CacheKey) Key { get; }

            public Page Page { get; }
        }
    }
}
