namespace AlviVel.Xamvvm.Core
{
    public interface IBaseFactory : IBaseFactoryCaching, IBaseFactoryNavigation
    {
        /// <summary>
        /// The page whose BindingContext is the given page model, or null when there is none.
        /// </summary>
        IBasePage<TPageModel> GetPageByModel<TPageModel>(TPageModel pageModel) where TPageModel : class, IBasePageModel;
    }
}
