/*
 * Stores property values in a concurrent dictionary keyed by property name, which the compiler
 * fills in via CallerMemberName. It raises PropertyChanged on every SetField.
 */
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AlviVel.Mobile.Collections
{
    public abstract class PropertyChangedNotifier : INotifyPropertyChanged
    {
        private readonly ConcurrentDictionary<string, object> _fields = new ConcurrentDictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected T GetField<T>([CallerMemberName] string propertyName = null)
        {
            if (!_fields.TryGetValue(propertyName, out var value))
            {
                // A name that was never set reads as the type's default, for example 0 for int and
                // null for a class.
                return default(T);
            }
            // This throws InvalidCastException if the stored value is not a T.
            return (T) value;
        }

        protected void SetField<T>(T value, [CallerMemberName] string propertyName = null)
        {
            _fields[propertyName] = value;
            // This is raised even when the new value equals the old one.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged(string propertyName)
        {
            RaisePropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The sender is passed through unchanged, so events forwarded from another object keep
        /// that object as sender.
        /// </summary>
        protected void RaisePropertyChangedEvent(object sender, PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(sender, eventArgs);
        }
    }
}
