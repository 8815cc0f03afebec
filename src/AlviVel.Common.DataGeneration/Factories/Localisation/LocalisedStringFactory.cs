/*
 * Shared LocalisedString for the TestResources.Greeting key, resolved through the test provider
 * and given no arguments.
 */
using System;
using AlviVel.Common.Localisation;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.DataGeneration.Factories.Localisation
{
	public static class LocalisedStringFactory
	{
		public static readonly LocalisedString Greeting = new LocalisedString(
			LocalisationProviderFactory.Test,
			ResourceIdentifierFactory.Greeting, 
			Array.Empty<NonEmptyString>());
	}
}
