/*
 * Lets page model code navigate without holding its page. Each method gets XamvvmCore.Factory,
 * which throws XamvvmException when no factory is set, and passes it the page bound to the model
 * as found by GetPageByModel. When no page is bound, that lookup yields null and the factory
 * navigates from the application's top page instead. The FromCache and AsNewInstance methods first
 * get the page from the factory, then push it through the matching push method and return it, so
 * the caller keeps the pushed page.
 */
using System;
using System.Threading.Tasks;

namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Navigation from a page model: it goes through the navigation of the page bound to that
    /// model (see IBaseFactoryNavigation for a model without a page).
    /// </summary>
    public static class NavigationExtensions
    {
        public static Task<bool> PushPageAsync<TCurrentPageModel, TPageModel>(this TCurrentPageModel currentPageModel,
            IBasePage<TPageModel> pageToPush, Action<TPageModel> executeOnPageModel = null, bool animated = true)
            where TCurrentPageModel : class, IBasePageModel
            where TPageModel : class, IBasePageModel
        {
            var factory = XamvvmCore.Factory;
            // The lookup runs with IBasePageModel as its type argument, so its result already has
            // the IBasePage<IBasePageModel> type that the factory's currentPage parameter takes.
            return factory.PushPageAsync(factory.GetPageByModel<IBasePageModel>(currentPageModel), pageToPush, executeOnPageModel, animated);
        }

        public static Task<bool> PushModalPageAsync<TCurrentPageModel, TPageModel>(this TCurrentPageModel currentPageModel,
            IBasePage<TPageModel> pageToPush, Action<TPageModel> executeOnPageModel = null, bool animated = true)
            where TCurrentPageModel : class, IBasePageModel
            where TPageModel : class, IBasePageModel
        {
            var factory = XamvvmCore.Factory;
            return factory.PushModalPageAsync(factory.GetPageByModel<IBasePageModel>(currentPageModel), pageToPush, executeOnPageModel, animated);
        }

        public static async Task<IBasePage<TPageModel>> PushPageFromCacheAsync<TPageModel>(this IBasePageModel currentPageModel,
            Action<TPageModel> executeOnPageModel = null, string cacheKey = null, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            // A null page model leaves a cached page bound to its model; only a newly built page
            // gets a new one. Distinct cache keys give distinct cached pages of one type.
            var page = XamvvmCore.Factory.GetPageFromCache<TPageModel>(null, cacheKey);
            // The push's bool result is not kept; the page is returned once the push completes,
            // and an exception from the push propagates instead.
            await currentPageModel.PushPageAsync(page, executeOnPageModel, animated);
            return page;
        }

        public static async Task<IBasePage<TPageModel>> PushModalPageFromCacheAsync<TPageModel>(this IBasePageModel currentPageModel,
            Action<TPageModel> executeOnPageModel = null, string cacheKey = null, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            var page = XamvvmCore.Factory.GetPageFromCache<TPageModel>(null, cacheKey);
            await currentPageModel.PushModalPageAsync(page, executeOnPageModel, animated);
            return page;
        }

        public static async Task<IBasePage<TPageModel>> PushPageAsNewInstanceAsync<TPageModel>(this IBasePageModel currentPageModel,
            Action<TPageModel> executeOnPageModel = null, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            // The page never enters the cache, so each call builds a new page and page model.
            var page = XamvvmCore.Factory.GetPageAsNewInstance<TPageModel>();
            await currentPageModel.PushPageAsync(page, executeOnPageModel, animated);
            return page;
        }

        public static async Task<IBasePage<TPageModel>> PushModalPageAsNewInstanceAsync<TPageModel>(this IBasePageModel currentPageModel,
            Action<TPageModel> executeOnPageModel = null, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            var page = XamvvmCore.Factory.GetPageAsNewInstance<TPageModel>();
            await currentPageModel.PushModalPageAsync(page, executeOnPageModel, animated);
            return page;
        }

        public static Task<bool> PopPageAsync<TPageModel>(this TPageModel pageModel, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            var factory = XamvvmCore.Factory;
            // The factory pops the top of the navigation stack holding the page, which is this
            // model's page only when that page is on top.
            return factory.PopPageAsync(factory.GetPageByModel(pageModel), animated);
        }

        public static Task<bool> PopModalPageAsync<TPageModel>(this TPageModel pageModel, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            var factory = XamvvmCore.Factory;
            // The modal popped is the top one of the page's navigation, not necessarily this
            // model's page.
            return factory.PopModalPageAsync(factory.GetPageByModel(pageModel), animated);
        }

        /// <summary>
        /// Pops the pages above the root of this page model's navigation stack; with root the
        /// popped pages also leave the page cache, so the stack starts again from its root.
        /// </summary>
        public static Task<bool> PopPagesToRootAsync<TPageModel>(this TPageModel pageModel, bool root = false, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            var factory = XamvvmCore.Factory;
            return factory.PopPagesToRootAsync(factory.GetPageByModel(pageModel), root, animated);
        }

        public static Task<bool> SetNewRootAndResetAsync<TNewRootPageModel>(this IBasePageModel currentPageModel, bool clearCache = true)
            where TNewRootPageModel : class, IBasePageModel
        {
            // The new root comes from the cache by type alone; the receiver has no part in
            // choosing it.
            return XamvvmCore.Factory.SetNewRootAndResetAsync<TNewRootPageModel>(clearCache);
        }
    }
}
