/*
 * Stores typed settings in the app's default shared preferences file. It picks a native
 * preferences getter or putter by the value's type and falls back to invariant-culture text for
 * other types. Each operation opens the preferences, does its work and commits under one lock, so
 * calls through one instance run one at a time. Reads and writes must agree on the type, because a
 * value stored as text reads back only through the text branches.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using AlviVel.Mobile.Settings;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// Keeps settings in the app's default shared preferences. Types the preferences cannot hold
    /// natively are stored as text: DateTime as UTC ticks, Guid, double and decimal as invariant
    /// strings.
    /// </summary>
    public class Settings : ISettings
    {
        /// <summary>
        /// Instance lock: two Settings objects do not exclude each other.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// PackageName plus "_preferences" is the name Android uses for the default preferences
        /// file; each access fetches a new wrapper, which the caller disposes.
        /// </summary>
        private static ISharedPreferences Preferences =>
            Application.Context.GetSharedPreferences(Application.Context.PackageName + "_preferences", FileCreationMode.Private);

        public T GetValueOrDefault<T>(string key, T defaultValue = default)
        {
            lock (_lock)
            {
                using (var preferences = Preferences)
                {
                    // A missing key returns the default without reaching any converter.
                    if (!preferences.Contains(key))
                    {
                        return defaultValue;
                    }

                    // Nullable types read through their underlying type, so int? takes the int
                    // branch.
                    var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                    object value;
                    // DateTime ticks are read back as UTC, matching the write side. Enums parse
                    // from their stored name, a Guid that fails to parse returns the default, and
                    // double or decimal go through Convert.ChangeType from invariant text, so
                    // "1.5" reads back as 1.5.
                    if (type == typeof(string)) value = preferences.GetString(key, null);
                    else if (type == typeof(bool)) value = preferences.GetBoolean(key, false);
                    else if (type == typeof(int)) value = preferences.GetInt(key, 0);
                    else if (type == typeof(long)) value = preferences.GetLong(key, 0L);
                    else if (type == typeof(float)) value = preferences.GetFloat(key, 0f);
                    else if (type == typeof(DateTime)) value = new DateTime(preferences.GetLong(key, 0L), DateTimeKind.Utc);
                    else if (type == typeof(Guid)) value = Guid.TryParse(preferences.GetString(key, null), out var guid) ? guid : (object)defaultValue;
                    else if (type.IsEnum) value = Enum.Parse(type, preferences.GetString(key, null));
                    else value = Convert.ChangeType(preferences.GetString(key, null), type, CultureInfo.InvariantCulture);

                    // The boxed value unboxes to T; a boxed int also unboxes to int?.
                    return (T)value;
                }
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (_lock)
            {
                using (var preferences = Preferences)
                using (var editor = preferences.Edit())
                {
                    // Switches on the boxed value, so a null string or empty nullable removes the
                    // key instead of storing anything.
                    switch ((object)value)
                    {
                        case null:
                            editor.Remove(key);
                            break;
                        case string s:
                            editor.PutString(key, s);
                            break;
                        case bool b:
                            editor.PutBoolean(key, b);
                            break;
                        case int i:
                            editor.PutInt(key, i);
                            break;
                        case long l:
                            editor.PutLong(key, l);
                            break;
                        case float f:
                            editor.PutFloat(key, f);
                            break;
                        case DateTime d:
                            // Stored as UTC ticks: a local 12:00 at UTC+2 is saved as 10:00 UTC.
                            editor.PutLong(key, d.ToUniversalTime().Ticks);
                            break;
                        default:
                            // Guid, enum, double and decimal land here as invariant text, e.g. 1.5
                            // as "1.5" whatever the device culture; an enum is written by its
                            // name.
                            editor.PutString(key, Convert.ToString(value, CultureInfo.InvariantCulture));
                            break;
                    }

                    // Commit writes synchronously and reports success; Remove and Clear ignore
                    // that result.
                    return editor.Commit();
                }
            }
        }

        public void Remove(string key)
        {
            lock (_lock)
            {
                using (var preferences = Preferences)
                using (var editor = preferences.Edit())
                {
                    editor.Remove(key);
                    editor.Commit();
                }
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                using (var preferences = Preferences)
                using (var editor = preferences.Edit())
                {
                    // Clears every key in the default preferences file, including keys this class
                    // did not write.
                    editor.Clear();
                    editor.Commit();
                }
            }
        }

        public bool Contains(string key)
        {
            lock (_lock)
            {
                using (var preferences = Preferences)
                {
                    return preferences.Contains(key);
                }
            }
        }
    }
}
