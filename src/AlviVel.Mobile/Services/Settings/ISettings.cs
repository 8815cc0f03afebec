/*
 * Key-value settings store contract with typed reads that fall back to defaults.
 */
namespace AlviVel.Mobile.Settings
{
  public interface ISettings
  {
    T GetValueOrDefault<T>(string key, T defaultValue = default);

    bool AddOrUpdateValue<T>(string key, T value);

    void Remove(string key);

    void Clear();

    bool Contains(string key);
  }
}
