/*
 * Holds one Windows time zone name together with its IANA names. The constructor rejects null
 * arguments. An empty Windows name paired with an empty array is the "not found" value that
 * lookups return in place of null.
 */
using System;
using System.Linq;

namespace AlviVel.Common.Legacy.Timezones {
	/// <summary>
	/// Map between a Windows timezone name and associated Iana names.
	/// </summary>
	public class TimeZoneNameMap {
		private readonly string _windowsName;
		private readonly string[] _ianaNames;

		public TimeZoneNameMap(string windowsName, string[] ianaNames) {
			this._windowsName = windowsName ?? throw new ArgumentNullException(nameof(windowsName));
			this._ianaNames = ianaNames ?? throw new ArgumentNullException(nameof(ianaNames));
		}

		/// <summary>
		/// Both conditions must hold, which is exactly the state CreateEmpty builds. A map with a
		/// real Windows name and no IANA names is not Empty.
		/// </summary>
		public bool Empty => this._windowsName == string.Empty && !this._ianaNames.Any();

		public static TimeZoneNameMap CreateEmpty() {
			return new TimeZoneNameMap(string.Empty , new string[] {});
		}

		public string[] Iana => this._ianaNames;
		public string   Windows => this._windowsName;

		public override int GetHashCode() {
			var hashCode = 17;
			hashCode = hashCode*23 + Windows.GetHashCode();
			// The array adds its own object hash code, not a hash computed from its elements, so
			// maps built over different arrays with equal contents can hash differently.
			hashCode = hashCode*23 + Iana.GetHashCode();
			return hashCode;
		}
	}
}
