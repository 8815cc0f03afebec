/*
 * Backs subclass properties with a dictionary keyed by property name, where SetField stores a
 * value and raises PropertyChanged and GetField reads it back.
 */
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AlviVel.Mobile.UI.Collections
{
    public abstract class PropertyChangedNotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly ConcurrentDictionary<string, object> _fields = new ConcurrentDictionary<string, object>();

        protected T GetField<T>([CallerMemberName] string propertyName = null)
        {
            // A name that was never set yields default(T); a stored value of another type makes
            // the cast throw.
            return _fields.TryGetValue(propertyName, out var value) ? (T) value : default;
        }

        protected void SetField<T>(T value, [CallerMemberName] string propertyName = null)
        {
            // The event fires on every set, even when the value is unchanged.
            _fields[propertyName] = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        protected void OnPropertyChanged(string propertyName)
        {
            RaisePropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// Lets callers pass a sender other than this.
        /// </summary>
        protected void RaisePropertyChangedEvent(object sender, PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(sender, eventArgs);
        }
    }
}
