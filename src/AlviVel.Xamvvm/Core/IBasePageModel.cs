namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Marks a page model: the BindingContext of a page implementing IBasePage.
    /// </summary>
    public interface IBasePageModel
    {
    }
}
