using System;

namespace AlviVel.Xamvvm.Core.WithRegistration
{
    /// <summary>
    /// Registrations for page model types whose page is composed of other pages, or whose page
    /// model is not built by the container.
    /// </summary>
    public interface IBaseFactoryWithRegistration
    {
        /// <summary>
        /// Page models of this type are created by createPageModel, when given.
        /// </summary>
        void RegisterPage<TPageModel>(Func<TPageModel> createPageModel = null) where TPageModel : class, IBasePageModel;

        /// <summary>
        /// The page of the navigation page model is a navigation page whose root is
        /// initialPage(): the page implementing IBasePage for the model, built with the root page
        /// as its one argument, else a BaseNavigationPage.
        /// </summary>
        void RegisterNavigationPage<TNavigationPageModel>(Func<IBasePage<IBasePageModel>> initialPage)
            where TNavigationPageModel : class, IBasePageModel;

        /// <summary>
        /// The page implementing IBasePage for the model is a FlyoutPage, given flyout() and
        /// detail() each time it is built.
        /// </summary>
        void RegisterFlyout<TFlyoutPageModel>(Func<IBasePage<IBasePageModel>> flyout, Func<IBasePage<IBasePageModel>> detail)
            where TFlyoutPageModel : class, IBasePageModel;

        /// <summary>
        /// As RegisterFlyout, for a MasterDetailPage (a FlyoutPage whose flyout is called master).
        /// </summary>
        void RegisterMasterDetail<TMasterDetailPageModel>(Func<IBasePage<IBasePageModel>> master, Func<IBasePage<IBasePageModel>> detail)
            where TMasterDetailPageModel : class, IBasePageModel;
    }
}
