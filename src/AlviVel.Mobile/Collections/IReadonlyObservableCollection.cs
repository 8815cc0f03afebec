using System.Collections.Generic;
using System.Collections.Specialized;

namespace AlviVel.Mobile.Collections
{
    /// <summary>
    /// A collection that can be read and observed, but not changed, by its consumers.
    /// </summary>
    public interface IReadonlyObservableCollection<out T> : IReadOnlyCollection<T>, INotifyCollectionChanged
    {
    }
}
