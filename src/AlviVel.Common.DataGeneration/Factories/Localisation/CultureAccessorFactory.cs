/*
 * Supplies ICultureAccessor instances for tests: Current wraps the real current-culture accessor,
 * while EnGb, En and For return a double pinned to one fixed culture.
 */
using System.Globalization;
using AlviVel.Common.Localisation.Culture;

namespace AlviVel.Common.DataGeneration.Factories.Localisation
{
	public static class CultureAccessorFactory
	{
		public static ICultureAccessor Current => new CurrentCultureAccessor();
		public static ICultureAccessor EnGb => For("en-GB");
		public static ICultureAccessor En => For("en");

		public static ICultureAccessor For(string code)
		{
			return new CultureAccessorTestDouble(code);
		}

		private class CultureAccessorTestDouble : ICultureAccessor
		{
			private readonly CultureInfo _cultureInfo;

			public CultureAccessorTestDouble(string code)
			{
				// Built once, so GetCurrentCulture always returns the same culture; an unknown
				// code makes the CultureInfo constructor throw here.
				_cultureInfo = new CultureInfo(code);
			}

			public CultureInfo GetCurrentCulture()
			{
				return _cultureInfo;
			}
		}
	}
}
