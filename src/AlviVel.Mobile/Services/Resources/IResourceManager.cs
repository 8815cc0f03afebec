using System.Globalization;

using AlviVel.Common;
using AlviVel.Maybe;


namespace AlviVel.Mobile.Services.Resources
{
  /// <summary>
  /// A lookup needs both a class name and a key, and uses the culture given.
  /// </summary>
  public interface IResourceManager
  {
    /// <summary>
    /// If the provided resource key is valid, returns the constituent string value. Else, returns null.
    /// </summary>
    string GetStringOrNull(string resourceClassname, string resourceKey, CultureInfo culture);
  }
}
