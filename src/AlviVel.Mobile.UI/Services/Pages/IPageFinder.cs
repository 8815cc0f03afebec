using AlviVel.Mobile.UI.Pages;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Services.Pages
{
    public interface IPageFinder
    {
        /// <summary>
        /// Always builds a new page, even if one is already cached.
        /// </summary>
        IBasePage<T> GetPageAsNewInstance<T>() where T : class, IBasePageModel;
        IBasePage<T> GetPageAsNewInstance<T>(T model) where T : class, IBasePageModel;

        /// <summary>
        /// A new page for T that replaces any cached page of that type in the cache.
        /// </summary>
        IBasePage<T> GetPageAsNewCachedInstance<T>() where T : class, IBasePageModel;

        /// <summary>
        /// Gets the model bound to the given page.
        /// </summary>
        T GetPageModel<T>(IBasePage<T> basePage) where T : class, IBasePageModel;
        IBasePage<IBasePageModel> GetCurrentPage(IBasePageModel basePageModel);
        IBasePage<T> GetPageByModel<T>(T pageModel) where T : class, IBasePageModel;

        /// <summary>
        /// Returns the cached page for T as a AlviVelBasePage.
        /// </summary>
        AlviVelBasePage<T> GetPageFromCacheAsAlviVelBasePage<T>()
            where T : AlviVelPageModel;
    }
}
