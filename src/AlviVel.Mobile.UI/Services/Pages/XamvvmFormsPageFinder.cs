/*
 * Forwards page lookups to the injected page factory, so caching and page creation follow the
 * factory's rules. Only two methods add logic: one casts the cached page to the requested
 * base-page type, and one clears a page type from the cache before fetching it again.
 */
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.Pages;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Services.Pages {
    /// <summary>
    /// Thin wrapper over the page factory.
    /// </summary>
    public class XamvvmFormsPageFinder : IPageFinder {
        private IBaseFactory _factory;

        public XamvvmFormsPageFinder(IBaseFactory factory) {
            _factory = factory;
        }

        public IBasePage<T> GetPageAsNewInstance<T>() where T : class, IBasePageModel {
            return _factory.GetPageAsNewInstance<T>() ;
        }

        /// <summary>
        /// Returns null when the cached page is not a AlviVelBasePage of the requested model type.
        /// </summary>
        public AlviVelBasePage<T> GetPageFromCacheAsAlviVelBasePage<T>() where T : AlviVelPageModel {
            var pageFromCache = _factory.GetPageFromCache<T>();
            return pageFromCache as AlviVelBasePage<T>;
        }

        public IBasePage<T> GetPageAsNewInstance<T>(T model) where T : class, IBasePageModel {
            return _factory.GetPageAsNewInstance(model);
        }

        public IBasePage<T> GetPageAsNewCachedInstance<T>() where T : class, IBasePageModel {
            // Removing the page type first makes the following cache lookup produce a fresh page
            // rather than the one already cached.
            _factory.RemovePageTypeFromCache<T>();
            return _factory.GetPageFromCache<T>();
        }

        public IBasePage<T> GetPageByModel<T>(T pageModel) where T : class, IBasePageModel {
            return _factory.GetPageByModel(pageModel);
        }

        /// <summary>
        /// Asks the page itself for its model; the factory is not used here.
        /// </summary>
        public T GetPageModel<T>(IBasePage<T> basePage) where T : class, IBasePageModel {
            return basePage.GetPageModel();
        }

        /// <summary>
        /// Asks the model for its current page; the factory is not used here.
        /// </summary>
        public IBasePage<IBasePageModel> GetCurrentPage(IBasePageModel basePageModel) {
            return basePageModel.GetCurrentPage();
        }
    }
}
