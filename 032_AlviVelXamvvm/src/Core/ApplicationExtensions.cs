using Xamarin.Forms;

namespace AlviVel.Xamvvm.Core
{
    public static class ApplicationExtensions
    {
        public static IBasePage<TPageModel> GetPageFromCache<TPageModel>(this Application application,
            TPageModel pageModel = null, string cacheKey = null)
            where TPageModel : class, IBasePageModel
        {
            return XamvvmCore.Factory.GetPageFromCache(pageModel, cacheKey);
        }
    }
}
