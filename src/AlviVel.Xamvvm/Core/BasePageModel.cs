using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AlviVel.Xamvvm.Extensions;

namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Base page model: property values kept by name (GetField/SetField) and the navigation and
    /// visibility hooks, which do nothing unless overridden.
    /// </summary>
    public class BasePageModel : BaseNotifyPropertyChanged, IBasePageModel, INavigationPushed, INavigationPopped,
        INavigationRemovingFromCache, IPageVisibilityChange
    {
        private readonly Dictionary<string, object> _fields = new Dictionary<string, object>();

        /// <summary>
        /// The stored value of the property, or default(T) when it was never set.
        /// </summary>
        protected T GetField<T>([CallerMemberName] string propertyName = null)
        {
            lock (_fields)
            {
                return _fields.TryGetValue(propertyName, out var value) ? (T)value : default(T);
            }
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged; returns false, raising nothing, when an
        /// equal value is already stored.
        /// </summary>
        protected bool SetField<T>(T value, [CallerMemberName] string propertyName = null)
        {
            lock (_fields)
            {
                if (EqualityComparer<T>.Default.Equals(GetField<T>(propertyName), value))
                    return false;

                _fields[propertyName] = value;
            }

            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// As SetField, for the property named by the first expression; when the value changed,
        /// PropertyChanged is also raised for each of the other properties, in order.
        /// </summary>
        protected bool SetField<T>(T value, Expression<Func<T>> property, params Expression<Func<object>>[] alsoChanged)
        {
            if (!SetField(value, property.GetPropertyName()))
                return false;

            foreach (var other in alsoChanged)
            {
                OnPropertyChanged(other.GetPropertyName());
            }
            return true;
        }

        protected static BaseCommand FromTask(Func<object, Task> execute, Func<bool> canExecute = null)
        {
            return BaseCommand.FromTask(execute, canExecute);
        }

        protected static BaseCommand FromAction(Action<object> execute, Func<bool> canExecute = null)
        {
            return BaseCommand.FromAction(execute, canExecute);
        }

        protected IBasePage<TPageModel> GetPageFromCache<TPageModel>(TPageModel pageModel = null, string cacheKey = null)
            where TPageModel : class, IBasePageModel
        {
            return PageModelExtensions.GetPageFromCache(this, pageModel, cacheKey);
        }

        protected Task<IBasePage<TPageModel>> PushPageFromCacheAsync<TPageModel>(Action<TPageModel> executeOnPageModel = null,
            string cacheKey = null, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            return NavigationExtensions.PushPageFromCacheAsync(this, executeOnPageModel, cacheKey, animated);
        }

        protected Task<IBasePage<TPageModel>> PushModalPageFromCacheAsync<TPageModel>(Action<TPageModel> executeOnPageModel = null,
            string cacheKey = null, bool animated = true)
            where TPageModel : class, IBasePageModel
        {
            return NavigationExtensions.PushModalPageFromCacheAsync(this, executeOnPageModel, cacheKey, animated);
        }

        public virtual void NavigationPushed()
        {
        }

        public virtual void NavigationPopped()
        {
        }

        public virtual void NavigationRemovingFromCache()
        {
        }

        public virtual void OnAppearing()
        {
        }

        public virtual void OnDisappearing()
        {
        }
    }
}
