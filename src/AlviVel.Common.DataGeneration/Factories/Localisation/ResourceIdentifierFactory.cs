/*
 * Shared ResourceIdentifier for the Greeting entry in TestResources, parsed once at type
 * initialisation.
 */
using AlviVel.Common.Localisation;

namespace AlviVel.Common.DataGeneration.Factories.Localisation
{
	public static class ResourceIdentifierFactory
	{
		public static readonly ResourceIdentifier Greeting = ResourceIdentifier.Parse("TestResources.Greeting");
	}
}
