namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Base for view models that are not bound to a page of their own.
    /// </summary>
    public class BaseViewModel : BaseNotifyPropertyChanged
    {
    }
}
