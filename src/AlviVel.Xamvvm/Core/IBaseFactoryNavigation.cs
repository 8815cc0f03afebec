using System;
using System.Threading.Tasks;

namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Navigation through the Xamarin.Forms INavigation of a page. Where the page is null, the
    /// page on top of the application (its last modal, else its main page, down to the current
    /// detail, tab or stack page) is used.
    /// </summary>
    public interface IBaseFactoryNavigation
    {
        /// <summary>
        /// Runs executeOnPageModel on the model of the page, pushes the page on the navigation
        /// stack of currentPage, then calls NavigationPushed on the page and its model.
        /// </summary>
        Task<bool> PushPageAsync<TPageModel>(IBasePage<IBasePageModel> currentPage, IBasePage<TPageModel> pageToPush,
            Action<TPageModel> executeOnPageModel = null, bool animated = true)
            where TPageModel : class, IBasePageModel;

        Task<bool> PushModalPageAsync<TPageModel>(IBasePage<IBasePageModel> currentPage, IBasePage<TPageModel> pageToPush,
            Action<TPageModel> executeOnPageModel = null, bool animated = true)
            where TPageModel : class, IBasePageModel;

        /// <summary>
        /// Pops the top page of the navigation stack holding the page; NavigationPopped is called
        /// on the popped page and its model.
        /// </summary>
        Task<bool> PopPageAsync<TPageModel>(IBasePage<TPageModel> page, bool animated = true)
            where TPageModel : class, IBasePageModel;

        /// <summary>
        /// Pops the top modal page; NavigationPopped is called on the popped page and its model.
        /// </summary>
        Task<bool> PopModalPageAsync<TPageModel>(IBasePage<TPageModel> page, bool animated = true)
            where TPageModel : class, IBasePageModel;

        /// <summary>
        /// Pops every page above the root of the navigation stack holding the page, calling
        /// NavigationPopped on each; with clearCache the popped pages also leave the cache.
        /// </summary>
        Task<bool> PopPagesToRootAsync<TPageModel>(IBasePage<TPageModel> page, bool clearCache = false, bool animated = true)
            where TPageModel : class, IBasePageModel;

        /// <summary>
        /// Makes the cached page of the page model type the application's main page, the modals
        /// over the old one closed; with clearCache the cache is emptied first, so that page and
        /// every page it holds are new.
        /// </summary>
        Task<bool> SetNewRootAndResetAsync<TPageModel>(bool clearCache = true) where TPageModel : class, IBasePageModel;
    }
}
