/*
 * Serves a fixed in-memory table of Windows time zone names, each paired with its IANA names,
 * through the read-only repository interface. GetById scans the table for the one entry whose
 * Windows name equals the key or whose IANA list contains it. It returns a new TimeZoneNameMap for
 * that entry, or an empty map when nothing matches. Get wraps each entry in a TimeZoneNameMap,
 * filters the entries with a caller's predicate and returns a new list. The table is static and
 * shared by every instance, and no method here writes to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Legacy.Storage;

namespace AlviVel.Common.Legacy.Timezones {
	/// <summary>
	/// <para>Data generated using http://unicode.org/cldr/utility/zone_convert.jsp</para>
	/// <para>1. Copy and paste from the Wiki below</para>
	/// <para>2. In the tool "Outlook > Iana", click "Convert" and then "Copy to clipboard (backwards)"</para>
	/// <para>3. Paste into a generator</para>
	/// </summary>
	/// <see cref="https://en.wikipedia.org/wiki/List_of_tz_database_time_zones"/>
	public sealed class TimeZoneRepository : IReadOnlyRepository<TimeZoneNameMap , string> {
		/// <summary>
		/// Tuple equality compares the string by value but each array by reference, and every entry
		/// has its own array literal, so the set keeps every line as a separate element. Each name,
		/// Windows or IANA, must appear in only one entry, because GetById uses SingleOrDefault.
		/// For example, adding "Etc/UTC" to a second entry would make GetById("Etc/UTC") throw
		/// InvalidOperationException. Matching is case-sensitive: "europe/paris" finds nothing.
		/// Enumeration order follows the HashSet, which does not promise to match the order written
		/// here.
		/// </summary>
		private static readonly HashSet<(string Win , string[] IanaNames)> TimeZoneMap = new HashSet<(string , string[])> {
													   (Win : "Dateline Standard Time" , IanaNames : new[] {"Etc/GMT+12"}),
													   (Win : "UTC-11" , IanaNames : new[] { "Etc/GMT+11", "Pacific/Pago_Pago", "Pacific/Niue", "Pacific/Midway" }),
													   (Win : "Aleutian Standard Time" , IanaNames : new[] {"America/Adak"}),
													   (Win : "Hawaiian Standard Time" , IanaNames : new[] { "Pacific/Honolulu", "Pacific/Rarotonga", "Pacific/Tahiti", "Pacific/Johnston", "Etc/GMT+10" }),
													   (Win : "Marquesas Standard Time" , IanaNames : new[] {"Pacific/Marquesas"}),
													   (Win : "Alaskan Standard Time" , IanaNames : new[] { "America/Anchorage", "America/Juneau", "America/Metlakatla", "America/Nome", "America/Sitka", "America/Yakutat" }),
													   (Win : "UTC-09" , IanaNames : new[] { "Etc/GMT+9", "Pacific/Gambier" }),
													   (Win : "Pacific Standard Time (Mexico)" , IanaNames : new[] { "America/Tijuana", "America/Santa_Isabel" }),
													   (Win : "UTC-08" , IanaNames : new[] { "Etc/GMT+8", "Pacific/Pitcairn" }),
													   (Win : "Pacific Standard Time" , IanaNames : new[] { "America/Los_Angeles", "America/Vancouver", "America/Dawson", "America/Whitehorse", "PST8PDT" }),
													   (Win : "US Mountain Standard Time" , IanaNames : new[] { "America/Phoenix", "America/Dawson_Creek", "America/Creston", "America/Fort_Nelson", "America/Hermosillo", "Etc/GMT+7" }),
													   (Win : "Mountain Standard Time (Mexico)" , IanaNames : new[] { "America/Chihuahua", "America/Mazatlan" }),
													   (Win : "Mountain Standard Time" , IanaNames : new[] { "America/Denver", "America/Edmonton", "America/Cambridge_Bay", "America/Inuvik", "America/Yellowknife", "America/Ojinaga", "America/Boise", "MST7MDT" }),
													   (Win : "Central America Standard Time" , IanaNames : new[] { "America/Guatemala", "America/Belize", "America/Costa_Rica", "Pacific/Galapagos", "America/Tegucigalpa", "America/Managua", "America/El_Salvador", "Etc/GMT+6" }),
													   (Win : "Central Standard Time" , IanaNames : new[] { "America/Chicago", "America/Winnipeg", "America/Rainy_River", "America/Rankin_Inlet", "America/Resolute", "America/Matamoros", "America/Indiana/Knox", "America/Indiana/Tell_City", "America/Menominee", "America/North_Dakota/Beulah", "America/North_Dakota/Center", "America/North_Dakota/New_Salem", "CST6CDT" }),
													   (Win : "Easter Island Standard Time" , IanaNames : new[] {"Pacific/Easter"}),
													   (Win : "Central Standard Time (Mexico)" , IanaNames : new[] { "America/Mexico_City", "America/Bahia_Banderas", "America/Merida", "America/Monterrey" }),
													   (Win : "Canada Central Standard Time" , IanaNames : new[] { "America/Regina", "America/Swift_Current" }),
													   (Win : "SA Pacific Standard Time" , IanaNames : new[] { "America/Bogota", "America/Rio_Branco", "America/Eirunepe", "America/Coral_Harbour", "America/Guayaquil", "America/Jamaica", "America/Cayman", "America/Panama", "America/Lima", "Etc/GMT+5" }),
													   (Win : "Eastern Standard Time (Mexico)" , IanaNames : new[] {"America/Cancun"}),
													   (Win : "Eastern Standard Time" , IanaNames : new[] { "America/New_York", "America/Nassau", "America/Toronto", "America/Iqaluit", "America/Montreal", "America/Nipigon", "America/Pangnirtung", "America/Thunder_Bay", "America/Detroit", "America/Indiana/Petersburg", "America/Indiana/Vincennes", "America/Indiana/Winamac", "America/Kentucky/Monticello", "America/Louisville", "EST5EDT" }),
													   (Win : "Haiti Standard Time" , IanaNames : new[] {"America/Port-au-Prince"}),
													   (Win : "Cuba Standard Time" , IanaNames : new[] {"America/Havana"}),
													   (Win : "US Eastern Standard Time" , IanaNames : new[] { "America/Indianapolis", "America/Indiana/Marengo", "America/Indiana/Vevay" }),
													   (Win : "Paraguay Standard Time" , IanaNames : new[] {"America/Asuncion"}),
													   (Win : "Atlantic Standard Time" , IanaNames : new[] { "America/Halifax", "Atlantic/Bermuda", "America/Glace_Bay", "America/Goose_Bay", "America/Moncton", "America/Thule" }),
													   (Win : "Venezuela Standard Time" , IanaNames : new[] {"America/Caracas"}),
													   (Win : "Central Brazilian Standard Time" , IanaNames : new[] { "America/Cuiaba", "America/Campo_Grande" }),
													   (Win : "SA Western Standard Time" , IanaNames : new[] { "America/La_Paz", "America/Antigua", "America/Anguilla", "America/Aruba", "America/Barbados", "America/St_Barthelemy", "America/Kralendijk", "America/Manaus", "America/Boa_Vista", "America/Porto_Velho", "America/Blanc-Sablon", "America/Curacao", "America/Dominica", "America/Santo_Domingo", "America/Grenada", "America/Guadeloupe", "America/Guyana", "America/St_Kitts", "America/St_Lucia", "America/Marigot", "America/Martinique", "America/Montserrat", "America/Puerto_Rico", "America/Lower_Princes", "America/Port_of_Spain", "America/St_Vincent", "America/Tortola", "America/St_Thomas", "Etc/GMT+4" }),
													   (Win : "Pacific SA Standard Time" , IanaNames : new[] {"America/Santiago"}),
													   (Win : "Turks And Caicos Standard Time" , IanaNames : new[] {"America/Grand_Turk"}),
													   (Win : "Newfoundland Standard Time" , IanaNames : new[] {"America/St_Johns"}),
													   (Win : "Tocantins Standard Time" , IanaNames : new[] {"America/Araguaina"}),
													   (Win : "E. South America Standard Time" , IanaNames : new[] {"America/Sao_Paulo"}),
													   (Win : "SA Eastern Standard Time" , IanaNames : new[] { "America/Cayenne", "Antarctica/Rothera", "America/Fortaleza", "America/Belem", "America/Maceio", "America/Recife", "America/Santarem", "Atlantic/Stanley", "America/Paramaribo", "Etc/GMT+3" }),
													   (Win : "Argentina Standard Time" , IanaNames : new[] { "America/Buenos_Aires", "America/Argentina/La_Rioja", "America/Argentina/Rio_Gallegos", "America/Argentina/Salta", "America/Argentina/San_Juan", "America/Argentina/San_Luis", "America/Argentina/Tucuman", "America/Argentina/Ushuaia", "America/Catamarca", "America/Cordoba", "America/Jujuy", "America/Mendoza" }),
													   (Win : "Greenland Standard Time" , IanaNames : new[] {"America/Godthab"}),
													   (Win : "Montevideo Standard Time" , IanaNames : new[] {"America/Montevideo"}),
													   (Win : "Magallanes Standard Time" , IanaNames : new[] { "America/Punta_Arenas", "Antarctica/Palmer" }),
													   (Win : "Saint Pierre Standard Time" , IanaNames : new[] {"America/Miquelon"}),
													   (Win : "Bahia Standard Time" , IanaNames : new[] {"America/Bahia"}),
													   (Win : "UTC-02" , IanaNames : new[] { "Etc/GMT+2", "America/Noronha", "Atlantic/South_Georgia" }),
													   (Win : "Azores Standard Time" , IanaNames : new[] { "Atlantic/Azores", "America/Scoresbysund" }),
													   (Win : "Cape Verde Standard Time" , IanaNames : new[] { "Atlantic/Cape_Verde", "Etc/GMT+1" }),
													   (Win : "UTC" , IanaNames : new[] { "Etc/GMT", "America/Danmarkshavn", "Etc/UTC" }),
													   (Win : "Morocco Standard Time" , IanaNames : new[] { "Africa/Casablanca", "Africa/El_Aaiun" }),
													   (Win : "GMT Standard Time" , IanaNames : new[] { "Europe/London", "Atlantic/Canary", "Atlantic/Faeroe", "Europe/Guernsey", "Europe/Dublin", "Europe/Isle_of_Man", "Europe/Jersey", "Europe/Lisbon", "Atlantic/Madeira" }),
													   (Win : "Greenwich Standard Time" , IanaNames : new[] { "Atlantic/Reykjavik", "Africa/Ouagadougou", "Africa/Abidjan", "Africa/Accra", "Africa/Banjul", "Africa/Conakry", "Africa/Bissau", "Africa/Monrovia", "Africa/Bamako", "Africa/Nouakchott", "Atlantic/St_Helena", "Africa/Freetown", "Africa/Dakar", "Africa/Lome" }),
													   (Win : "W. Europe Standard Time" , IanaNames : new[] { "Europe/Berlin", "Europe/Andorra", "Europe/Vienna", "Europe/Zurich", "Europe/Busingen", "Europe/Gibraltar", "Europe/Rome", "Europe/Vaduz", "Europe/Luxembourg", "Europe/Monaco", "Europe/Malta", "Europe/Amsterdam", "Europe/Oslo", "Europe/Stockholm", "Arctic/Longyearbyen", "Europe/San_Marino", "Europe/Vatican" }),
													   (Win : "Central Europe Standard Time" , IanaNames : new[] { "Europe/Budapest", "Europe/Tirane", "Europe/Prague", "Europe/Podgorica", "Europe/Belgrade", "Europe/Ljubljana", "Europe/Bratislava" }),
													   (Win : "Romance Standard Time" , IanaNames : new[] { "Europe/Paris", "Europe/Brussels", "Europe/Copenhagen", "Europe/Madrid", "Africa/Ceuta" }),
													   (Win : "Central European Standard Time" , IanaNames : new[] { "Europe/Warsaw", "Europe/Sarajevo", "Europe/Zagreb", "Europe/Skopje" }),
													   (Win : "W. Central Africa Standard Time" , IanaNames : new[] { "Africa/Lagos", "Africa/Luanda", "Africa/Porto-Novo", "Africa/Kinshasa", "Africa/Bangui", "Africa/Brazzaville", "Africa/Douala", "Africa/Algiers", "Africa/Libreville", "Africa/Malabo", "Africa/Niamey", "Africa/Sao_Tome", "Africa/Ndjamena", "Africa/Tunis", "Etc/GMT-1" }),
													   (Win : "Namibia Standard Time" , IanaNames : new[] {"Africa/Windhoek"}),
													   (Win : "Jordan Standard Time" , IanaNames : new[] {"Asia/Amman"}),
													   (Win : "GTB Standard Time" , IanaNames : new[] { "Europe/Bucharest", "Asia/Nicosia", "Europe/Athens" }),
													   (Win : "Middle East Standard Time" , IanaNames : new[] {"Asia/Beirut"}),
													   (Win : "Egypt Standard Time" , IanaNames : new[] {"Africa/Cairo"}),
													   (Win : "E. Europe Standard Time" , IanaNames : new[] {"Europe/Chisinau"}),
													   (Win : "Syria Standard Time" , IanaNames : new[] {"Asia/Damascus"}),
													   (Win : "West Bank Standard Time" , IanaNames : new[] { "Asia/Hebron", "Asia/Gaza" }),
													   (Win : "South Africa Standard Time" , IanaNames : new[] { "Africa/Johannesburg", "Africa/Bujumbura", "Africa/Gaborone", "Africa/Lubumbashi", "Africa/Maseru", "Africa/Blantyre", "Africa/Maputo", "Africa/Kigali", "Africa/Mbabane", "Africa/Lusaka", "Africa/Harare", "Etc/GMT-2" }),
													   (Win : "FLE Standard Time" , IanaNames : new[] { "Europe/Kiev", "Europe/Mariehamn", "Europe/Sofia", "Europe/Tallinn", "Europe/Helsinki", "Europe/Vilnius", "Europe/Riga", "Europe/Uzhgorod", "Europe/Zaporozhye" }),
													   (Win : "Israel Standard Time" , IanaNames : new[] {"Asia/Jerusalem"}),
													   (Win : "Kaliningrad Standard Time" , IanaNames : new[] {"Europe/Kaliningrad"}),
													   (Win : "Sudan Standard Time" , IanaNames : new[] {"Africa/Khartoum"}),
													   (Win : "Libya Standard Time" , IanaNames : new[] {"Africa/Tripoli"}),
													   (Win : "Arabic Standard Time" , IanaNames : new[] {"Asia/Baghdad"}),
													   (Win : "Turkey Standard Time" , IanaNames : new[] { "Europe/Istanbul", "Asia/Famagusta" }),
													   (Win : "Arab Standard Time" , IanaNames : new[] { "Asia/Riyadh", "Asia/Bahrain", "Asia/Kuwait", "Asia/Qatar", "Asia/Aden" }),
													   (Win : "Belarus Standard Time" , IanaNames : new[] {"Europe/Minsk"}),
													   (Win : "Russian Standard Time" , IanaNames : new[] { "Europe/Moscow", "Europe/Kirov", "Europe/Volgograd", "Europe/Simferopol" }),
													   (Win : "E. Africa Standard Time" , IanaNames : new[] { "Africa/Nairobi", "Antarctica/Syowa", "Africa/Djibouti", "Africa/Asmera", "Africa/Addis_Ababa", "Indian/Comoro", "Indian/Antananarivo", "Africa/Mogadishu", "Africa/Juba", "Africa/Dar_es_Salaam", "Africa/Kampala", "Indian/Mayotte", "Etc/GMT-3" }),
													   (Win : "Iran Standard Time" , IanaNames : new[] {"Asia/Tehran"}),
													   (Win : "Arabian Standard Time" , IanaNames : new[] { "Asia/Dubai", "Asia/Muscat", "Etc/GMT-4" }),
													   (Win : "Astrakhan Standard Time" , IanaNames : new[] { "Europe/Astrakhan", "Europe/Ulyanovsk" }),
													   (Win : "Azerbaijan Standard Time" , IanaNames : new[] {"Asia/Baku"}),
													   (Win : "Russia Time Zone 3" , IanaNames : new[] {"Europe/Samara"}),
													   (Win : "Mauritius Standard Time" , IanaNames : new[] { "Indian/Mauritius", "Indian/Reunion", "Indian/Mahe" }),
													   (Win : "Saratov Standard Time" , IanaNames : new[] {"Europe/Saratov"}),
													   (Win : "Georgian Standard Time" , IanaNames : new[] {"Asia/Tbilisi"}),
													   (Win : "Caucasus Standard Time" , IanaNames : new[] {"Asia/Yerevan"}),
													   (Win : "Afghanistan Standard Time" , IanaNames : new[] {"Asia/Kabul"}),
													   (Win : "West Asia Standard Time" , IanaNames : new[] { "Asia/Tashkent", "Antarctica/Mawson", "Asia/Oral", "Asia/Aqtau", "Asia/Aqtobe", "Asia/Atyrau", "Indian/Maldives", "Indian/Kerguelen", "Asia/Dushanbe", "Asia/Ashgabat", "Asia/Samarkand", "Etc/GMT-5" }),
													   (Win : "Ekaterinburg Standard Time" , IanaNames : new[] {"Asia/Yekaterinburg"}),
													   (Win : "Pakistan Standard Time" , IanaNames : new[] {"Asia/Karachi"}),
													   (Win : "India Standard Time" , IanaNames : new[] {"Asia/Calcutta"}),
													   (Win : "Sri Lanka Standard Time" , IanaNames : new[] {"Asia/Colombo"}),
													   (Win : "Nepal Standard Time" , IanaNames : new[] {"Asia/Katmandu"}),
													   (Win : "Central Asia Standard Time" , IanaNames : new[] { "Asia/Almaty", "Antarctica/Vostok", "Asia/Urumqi", "Indian/Chagos", "Asia/Bishkek", "Asia/Qyzylorda", "Etc/GMT-6" }),
													   (Win : "Bangladesh Standard Time" , IanaNames : new[] { "Asia/Dhaka", "Asia/Thimphu" }),
													   (Win : "Omsk Standard Time" , IanaNames : new[] {"Asia/Omsk"}),
													   (Win : "Myanmar Standard Time" , IanaNames : new[] { "Asia/Rangoon", "Indian/Cocos" }),
													   (Win : "SE Asia Standard Time" , IanaNames : new[] { "Asia/Bangkok", "Antarctica/Davis", "Indian/Christmas", "Asia/Jakarta", "Asia/Pontianak", "Asia/Phnom_Penh", "Asia/Vientiane", "Asia/Saigon", "Etc/GMT-7" }),
													   (Win : "Altai Standard Time" , IanaNames : new[] {"Asia/Barnaul"}),
													   (Win : "W. Mongolia Standard Time" , IanaNames : new[] {"Asia/Hovd"}),
													   (Win : "North Asia Standard Time" , IanaNames : new[] { "Asia/Krasnoyarsk", "Asia/Novokuznetsk" }),
													   (Win : "N. Central Asia Standard Time" , IanaNames : new[] {"Asia/Novosibirsk"}),
													   (Win : "Tomsk Standard Time" , IanaNames : new[] {"Asia/Tomsk"}),
													   (Win : "China Standard Time" , IanaNames : new[] { "Asia/Shanghai", "Asia/Hong_Kong", "Asia/Macau" }),
													   (Win : "North Asia East Standard Time" , IanaNames : new[] {"Asia/Irkutsk"}),
													   (Win : "Singapore Standard Time" , IanaNames : new[] { "Asia/Singapore", "Asia/Brunei", "Asia/Makassar", "Asia/Kuala_Lumpur", "Asia/Kuching", "Asia/Manila", "Etc/GMT-8" }),
													   (Win : "W. Australia Standard Time" , IanaNames : new[] {"Australia/Perth"}),
													   (Win : "Taipei Standard Time" , IanaNames : new[] {"Asia/Taipei"}),
													   (Win : "Ulaanbaatar Standard Time" , IanaNames : new[] { "Asia/Ulaanbaatar", "Asia/Choibalsan" }),
													   (Win : "North Korea Standard Time" , IanaNames : new[] {"Asia/Pyongyang"}),
													   (Win : "Aus Central W. Standard Time" , IanaNames : new[] {"Australia/Eucla"}),
													   (Win : "Transbaikal Standard Time" , IanaNames : new[] {"Asia/Chita"}),
													   (Win : "Tokyo Standard Time" , IanaNames : new[] { "Asia/Tokyo", "Asia/Jayapura", "Pacific/Palau", "Asia/Dili", "Etc/GMT-9" }),
													   (Win : "Korea Standard Time" , IanaNames : new[] {"Asia/Seoul"}),
													   (Win : "Yakutsk Standard Time" , IanaNames : new[] { "Asia/Yakutsk", "Asia/Khandyga" }),
													   (Win : "Cen. Australia Standard Time" , IanaNames : new[] { "Australia/Adelaide", "Australia/Broken_Hill" }),
													   (Win : "AUS Central Standard Time" , IanaNames : new[] {"Australia/Darwin"}),
													   (Win : "E. Australia Standard Time" , IanaNames : new[] { "Australia/Brisbane", "Australia/Lindeman" }),
													   (Win : "AUS Eastern Standard Time" , IanaNames : new[] { "Australia/Sydney", "Australia/Melbourne" }),
													   (Win : "West Pacific Standard Time" , IanaNames : new[] { "Pacific/Port_Moresby", "Antarctica/DumontDUrville", "Pacific/Truk", "Pacific/Guam", "Pacific/Saipan", "Etc/GMT-10" }),
													   (Win : "Tasmania Standard Time" , IanaNames : new[] { "Australia/Hobart", "Australia/Currie" }),
													   (Win : "Vladivostok Standard Time" , IanaNames : new[] { "Asia/Vladivostok", "Asia/Ust-Nera" }),
													   (Win : "Lord Howe Standard Time" , IanaNames : new[] {"Australia/Lord_Howe"}),
													   (Win : "Bougainville Standard Time" , IanaNames : new[] {"Pacific/Bougainville"}),
													   (Win : "Russia Time Zone 10" , IanaNames : new[] {"Asia/Srednekolymsk"}),
													   (Win : "Magadan Standard Time" , IanaNames : new[] {"Asia/Magadan"}),
													   (Win : "Norfolk Standard Time" , IanaNames : new[] {"Pacific/Norfolk"}),
													   (Win : "Sakhalin Standard Time" , IanaNames : new[] {"Asia/Sakhalin"}),
													   (Win : "Central Pacific Standard Time" , IanaNames : new[] { "Pacific/Guadalcanal", "Antarctica/Casey", "Antarctica/Macquarie", "Pacific/Ponape", "Pacific/Kosrae", "Pacific/Noumea", "Pacific/Efate", "Etc/GMT-11" }),
													   (Win : "Russia Time Zone 11" , IanaNames : new[] { "Asia/Kamchatka", "Asia/Anadyr" }),
													   (Win : "New Zealand Standard Time" , IanaNames : new[] { "Pacific/Auckland", "Antarctica/McMurdo" }),
													   (Win : "UTC+12" , IanaNames : new[] { "Etc/GMT-12", "Pacific/Tarawa", "Pacific/Majuro", "Pacific/Kwajalein", "Pacific/Nauru", "Pacific/Funafuti", "Pacific/Wake", "Pacific/Wallis" }),
													   (Win : "Fiji Standard Time" , IanaNames : new[] {"Pacific/Fiji"}),
													   (Win : "Chatham Islands Standard Time" , IanaNames : new[] {"Pacific/Chatham"}),
													   (Win : "UTC+13" , IanaNames : new[] { "Etc/GMT-13", "Pacific/Enderbury", "Pacific/Fakaofo" }),
													   (Win : "Tonga Standard Time" , IanaNames : new[] {"Pacific/Tongatapu"}),
													   (Win : "Samoa Standard Time" , IanaNames : new[] {"Pacific/Apia"}),
													   (Win : "Line Islands Standard Time" , IanaNames : new[] { "Pacific/Kiritimati", "Etc/GMT-14" })
												   };

		/// <summary>
		/// Find the single entry whose windows name or iana names match the key.
		/// </summary>
		public TimeZoneNameMap GetById(string key) {
			// Only null is rejected. An empty string passes through and matches nothing, since no
			// entry has an empty Windows or IANA name, so it yields the empty map.
			if(key == null) throw new ArgumentNullException(nameof(key));
			// Every entry is tested against the key, both as a Windows name and as a member of the
			// IANA list. With no match, SingleOrDefault returns the default tuple (null, null),
			// which deconstructs to a null win. With two matches, it throws. For example,
			// "Europe/Paris" and "Romance Standard Time" both select the same entry, whose IANA
			// list holds five names.
			var (win , ianaNames) = TimeZoneMap.SingleOrDefault(tz => (tz.Win.Equals(key) || tz.IanaNames.Contains(key)));
			// default(string) is null, and no table entry has a null Windows name, so this tests
			// only for the not-found case. A found map receives the table's own array, so its Iana
			// array is shared with every later lookup of the same entry.
			return win == default(string) ? TimeZoneNameMap.CreateEmpty() : new TimeZoneNameMap(win , ianaNames);
		}

		/// <summary>
		/// A null predicate throws at once. Otherwise the result is never null: an empty list comes
		/// back when nothing passes.
		/// </summary>
		public IList<TimeZoneNameMap> Get(Func<TimeZoneNameMap , bool> predicate) {
			if(predicate == null) throw new ArgumentNullException(nameof(predicate));
			// The predicate runs once per entry on a fresh map, and a second map is built for each
			// entry that passes. For example, m => m.Iana.Length == 1 keeps single-name entries
			// such as "Haiti Standard Time". ToList runs the whole query before returning, so any
			// exception from the predicate surfaces inside this call.
			return TimeZoneMap
				   .Where(tup => predicate.Invoke(new TimeZoneNameMap(tup.Win , tup.IanaNames)))
				   .Select(tup => new TimeZoneNameMap(tup.Win , tup.IanaNames))
				   .ToList();
		}

		/// <summary>
		/// Counts table entries, one per Windows name, not IANA names. The value stays fixed
		/// because nothing adds to the static set.
		/// </summary>
		public int Count => TimeZoneMap.Count;
	}
}
