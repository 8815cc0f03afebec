/*
 * Shared LocalisationProvider that reads the TestResources resources from the assembly
 * GetCallingAssembly returns at type initialisation, with English as its fixed culture.
 */
using System.Reflection;
using AlviVel.Common.Localisation;

namespace AlviVel.Common.DataGeneration.Factories.Localisation
{
	public static class LocalisationProviderFactory
	{
		public static readonly LocalisationProvider Test = new LocalisationProvider(new LocalisationResourceManager(
			"TestResources",
			Assembly.GetCallingAssembly()), 
			CultureAccessorFactory.En);
	}
}
