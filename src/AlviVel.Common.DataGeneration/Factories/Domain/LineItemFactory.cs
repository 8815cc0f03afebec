/*
 * Provides LineItem fixtures whose description is the Greeting localised string, plus an
 * unrecognised line item bound to a given localisation provider.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Domain.Life;
using AlviVel.Common.DataGeneration.Factories.Localisation;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.Life.Tariffs;
using AlviVel.Common.Localisation;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
	public class LineItemFactory
	{
		/// <summary>
		/// Initialised once for the type, so every use shares one LineItem and id; call WithId for
		/// a fresh one.
		/// </summary>
		public static readonly LineItem RandomId = LineItemFactory.WithId(Guid.NewGuid());

		public static LineItem Unrecognised(ILocalisationProvider provider)
			=> new DeserialisedUnrecognisedLineItem(Guid.NewGuid(), provider);

		public static LineItem WithId(Guid id)
			=> LineItemFactory.CreateBuilder().WithId(id).Build();

		public static LineItemBuilder CreateBuilder()
			=> new LineItemBuilder()
				.WithId(Guid.NewGuid())
				.WithDescription(LocalisedStringFactory.Greeting);
	}
}
