using System;

namespace AlviVel.Xamvvm.Core
{
    public interface IBaseFactoryCaching
    {
        /// <summary>
        /// The cached page for the page model type (and cache key), created and cached when
        /// missing. A given page model becomes the BindingContext of the page, cached or new;
        /// otherwise a new page gets a new page model.
        /// </summary>
        IBasePage<TPageModel> GetPageFromCache<TPageModel>(TPageModel pageModel = null, string cacheKey = null)
            where TPageModel : class, IBasePageModel;

        IBasePage<IBasePageModel> GetPageFromCache(Type pageModelType, string cacheKey = null);

        /// <summary>
        /// A new page, never cached, bound to the given page model or to a new one.
        /// </summary>
        IBasePage<TPageModel> GetPageAsNewInstance<TPageModel>(TPageModel pageModel = null)
            where TPageModel : class, IBasePageModel;

        IBasePage<IBasePageModel> GetPageAsNewInstance(Type pageModelType);

        /// <summary>
        /// Removes every cached page of the page model type, whatever its cache key.
        /// </summary>
        void RemovePageTypeFromCache<TPageModel>() where TPageModel : class, IBasePageModel;

        void ClearPageCache();
    }
}
