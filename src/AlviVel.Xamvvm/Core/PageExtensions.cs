using System;
using Xamarin.Forms;

namespace AlviVel.Xamvvm.Core
{
    public static class PageExtensions
    {
        /// <summary>
        /// The page's BindingContext as its page model, or null when it is not one.
        /// </summary>
        public static TPageModel GetPageModel<TPageModel>(this IBasePage<TPageModel> page)
            where TPageModel : class, IBasePageModel
        {
            return (page as BindableObject)?.BindingContext as TPageModel;
        }

        /// <summary>
        /// Runs the action on the page's model; does nothing when the page has no model.
        /// </summary>
        public static void ExecuteOnPageModel<TPageModel>(this IBasePage<TPageModel> page, Action<TPageModel> action)
            where TPageModel : class, IBasePageModel
        {
            var pageModel = page.GetPageModel();
            if (pageModel != null)
                action(pageModel);
        }

        public static IBasePage<TPageModel> GetPageFromCache<TPageModel>(this IBasePage<IBasePageModel> currentPage,
            TPageModel pageModel = null, string cacheKey = null)
            where TPageModel : class, IBasePageModel
        {
            return XamvvmCore.Factory.GetPageFromCache(pageModel, cacheKey);
        }

        public static IBasePage<TPageModel> GetPageAsNewInstance<TPageModel>(this IBasePage<IBasePageModel> currentPage,
            TPageModel pageModel = null)
            where TPageModel : class, IBasePageModel
        {
            return XamvvmCore.Factory.GetPageAsNewInstance(pageModel);
        }
    }
}
