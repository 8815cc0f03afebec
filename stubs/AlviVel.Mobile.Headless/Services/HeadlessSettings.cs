// Stands in for the Android head's Settings (AlviVel.Mobile.Droid, shared preferences): the settings are kept in a JSON file in the data folder.
using System.IO;
using AlviVel.Mobile.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlviVel.Mobile.Headless.Services
{
    /// <summary>
    /// Each change is written to settings.json at once, so the values outlive the process as
    /// preferences outlive the app. DateTime values are kept and given back as UTC; a null value
    /// removes the key.
    /// </summary>
    public class HeadlessSettings : ISettings
    {
        private static readonly JsonSerializer Json = JsonSerializer.Create(new JsonSerializerSettings
        {
            DateTimeZoneHandling = DateTimeZoneHandling.Utc
        });

        private readonly object _lock = new object();
        private readonly string _path = Path.Combine(HeadlessOptions.DataFolder, "settings.json");
        private JObject _values;

        public T GetValueOrDefault<T>(string key, T defaultValue = default)
        {
            lock (_lock)
            {
                return Values.TryGetValue(key, out var token) ? token.ToObject<T>(Json) : defaultValue;
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (_lock)
            {
                if (value == null)
                    Values.Remove(key);
                else
                    Values[key] = JToken.FromObject(value, Json);
                Save();
                return true;
            }
        }

        public void Remove(string key)
        {
            lock (_lock)
            {
                Values.Remove(key);
                Save();
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                Values.RemoveAll();
                Save();
            }
        }

        public bool Contains(string key)
        {
            lock (_lock)
            {
                return Values.ContainsKey(key);
            }
        }

        /// <summary>
        /// Read once; strings are kept as written (no date guessing).
        /// </summary>
        private JObject Values
        {
            get
            {
                if (_values == null)
                {
                    if (File.Exists(_path))
                        using (var reader = new JsonTextReader(new StreamReader(_path)) { DateParseHandling = DateParseHandling.None })
                            _values = JObject.Load(reader);
                    else
                        _values = new JObject();
                }

                return _values;
            }
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, Values.ToString(Formatting.Indented));
        }
    }
}
