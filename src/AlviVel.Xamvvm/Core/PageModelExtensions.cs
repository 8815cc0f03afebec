/*
 * Forwards page creation, lookup and cache removal from page model code to XamvvmCore.Factory,
 * which throws XamvvmException when no factory is set; only GetCurrentPage reads the receiver.
 */
using System;

namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Page lookups made from a page model, through the current factory.
    /// </summary>
    public static class PageModelExtensions
    {
        public static IBasePage<TPageModel> GetPageFromCache<TPageModel>(this IBasePageModel currentPageModel,
            TPageModel pageModel = null, string cacheKey = null)
            where TPageModel : class, IBasePageModel
        {
            return XamvvmCore.Factory.GetPageFromCache(pageModel, cacheKey);
        }

        /// <summary>
        /// For a page model type known only at run time; the result is typed for IBasePageModel,
        /// and the cache entry is keyed by the given type and cache key.
        /// </summary>
        public static IBasePage<IBasePageModel> GetPageFromCache(this IBasePageModel currentPageModel, Type pageModelType,
            string cacheKey = null)
        {
            return XamvvmCore.Factory.GetPageFromCache(pageModelType, cacheKey);
        }

        public static IBasePage<TPageModel> GetPageAsNewInstance<TPageModel>(this IBasePageModel currentPageModel,
            TPageModel pageModel = null)
            where TPageModel : class, IBasePageModel
        {
            return XamvvmCore.Factory.GetPageAsNewInstance(pageModel);
        }

        public static IBasePage<IBasePageModel> GetPageAsNewInstance(this IBasePageModel currentPageModel, Type pageModelType)
        {
            return XamvvmCore.Factory.GetPageAsNewInstance(pageModelType);
        }

        /// <summary>
        /// The page bound to this page model, or null when it has none.
        /// </summary>
        public static IBasePage<IBasePageModel> GetCurrentPage(this IBasePageModel currentPageModel)
        {
            // The factory first tries its weak record of the page last bound to this model, then
            // searches the main page, its modals and every page they hold.
            return XamvvmCore.Factory.GetPageByModel(currentPageModel);
        }

        public static void RemovePageTypeFromCache<TPageModel>(this IBasePageModel currentPageModel)
            where TPageModel : class, IBasePageModel
        {
            // Only entries keyed exactly by TPageModel go; pages cached under a derived model type
            // stay.
            XamvvmCore.Factory.RemovePageTypeFromCache<TPageModel>();
        }

        public static void ClearPageCache(this IBasePageModel currentPageModel)
        {
            XamvvmCore.Factory.ClearPageCache();
        }
    }
}
