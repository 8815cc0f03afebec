/*
 * Stores a whole Dictionary<string, T> as one serialised string in the application's Properties
 * under the subclass's KeyPrepend. Every operation first deserialises the full dictionary, and
 * writes serialise it back and await SavePropertiesAsync, so each insert or delete rewrites the
 * entire collection. Subclasses only choose KeyPrepend, which keeps their collections apart.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Mobile.CurrentApplication;

namespace AlviVel.Mobile.Monitor.Storage.KeyBasedStorage
{
    public abstract class DictionaryStore<T> : IDictionaryStore<T>
    {        
        private readonly ICurrentApplication _currentApplication;
        private readonly ISerialisation _serialisation;

        public abstract string KeyPrepend { get; }

        public DictionaryStore(ICurrentApplication currentApplication, ISerialisation serialisation)
        {
            _currentApplication = currentApplication;
            _serialisation = serialisation;
        }

        public T Get(string key)
        {
            var values = InternalGet();
            // A missing key yields default(T), which is null for reference types, rather than
            // throwing.
            return values.TryGetValue(key, out var result) ? result : default;
        }
        
        public async Task Insert(string key, T input)
        {
            var values = InternalGet();
            // Dictionary.Add throws ArgumentException if the key is already present, so each key
            // passed in must be new.
            values.Add(key, input);
            var serialised = _serialisation.Serialise(values);
            _currentApplication.Properties[KeyPrepend] = serialised;
            await _currentApplication.SavePropertiesAsync();
        }

        public async Task Delete(List<string> keys)
        {
            var values = InternalGet();
            // Keys that are not present are skipped; the collection is saved even when nothing was
            // removed.
            foreach (var key in keys.Where(key => values.ContainsKey(key)))
            {
                values.Remove(key);
            }
            var serialised = _serialisation.Serialise(values);
            _currentApplication.Properties[KeyPrepend] = serialised;
            await _currentApplication.SavePropertiesAsync();
        }

        public async Task<bool> Delete(string key)
        {
            var values = InternalGet();
            // Saves only when the key existed; the return value tells whether anything was
            // removed.
            if (values.ContainsKey(key))
            {
                values.Remove(key);
                var serialised = _serialisation.Serialise(values);
                _currentApplication.Properties[KeyPrepend] = serialised;
                await _currentApplication.SavePropertiesAsync();
                return true;
            }
            return false;
        }

        public List<T> GetAll()
        {
            var values = InternalGet();
            return values.Values.ToList();
        }

        public async Task DeleteAll()
        {
            // Removing the property drops the whole collection at once, without deserialising it.
            _currentApplication.Properties.Remove(KeyPrepend);
            await _currentApplication.SavePropertiesAsync();
        }

        private Dictionary<string, T> InternalGet()
        {
            // An absent or non-string property gives an empty dictionary, so reads return nothing
            // and the next write starts a fresh collection.
            return _currentApplication.Properties.TryGetValue(KeyPrepend, out var values) && values is string serialised
                ? _serialisation.Deserialise<Dictionary<string, T>>(serialised)
                : new Dictionary<string, T>();
        }
    }    
}
