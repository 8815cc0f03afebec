namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Any page paired with a page model.
    /// </summary>
    public interface IBasePage
    {
    }

    /// <summary>
    /// Implemented by a page to pair it with its page model type; the factory finds pages by this
    /// interface and sets the page model as their BindingContext.
    /// </summary>
    public interface IBasePage<out TPageModel> : IBasePage where TPageModel : class, IBasePageModel
    {
    }
}
