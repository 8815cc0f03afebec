/*
 * Gives code holding the Application the factory's page getters; the Application value is not
 * read, and XamvvmCore.Factory throws XamvvmException when no factory is set.
 */
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Xamvvm.Forms
{
    public static class ApplicationExtensions
    {
        public static IBasePage<TPageModel> GetPageFromCache<TPageModel>(this Application application,
            TPageModel pageModel = null, string cacheKey = null)
            where TPageModel : class, IBasePageModel
        {
            // Pages from here are cached; those from GetPageAsNewInstance are not.
            return XamvvmCore.Factory.GetPageFromCache(pageModel, cacheKey);
        }

        public static IBasePage<TPageModel> GetPageAsNewInstance<TPageModel>(this Application application,
            TPageModel pageModel = null)
            where TPageModel : class, IBasePageModel
        {
            return XamvvmCore.Factory.GetPageAsNewInstance(pageModel);
        }
    }
}
