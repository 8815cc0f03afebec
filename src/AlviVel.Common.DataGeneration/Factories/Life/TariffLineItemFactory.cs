/*
 * Gives TariffLineItem fixtures worth 123 points with a target value of 0 and a display order of
 * 0.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Domain.Life.Tariff;
using AlviVel.Common.DataGeneration.Factories.Domain;
using AlviVel.Common.Domain.Life.Tariffs;
using AlviVel.Common.Typing;

namespace AlviVel.Common.DataGeneration.Factories.Life
{
	public static class TariffLineItemFactory
	{
		/// <summary>
		/// Built once for the type and shared. Its line item has a new id, whereas the default in
		/// CreateBuilder reuses LineItemFactory.RandomId.
		/// </summary>
		public static readonly TariffLineItem RandomId = TariffLineItemFactory.WithId(Guid.NewGuid());

		public static TariffLineItem WithId(Guid id)
			=> TariffLineItemFactory.CreateBuilder().WithLineItem(LineItemFactory.WithId(id)).Build();

		public static TariffLineItemBuilder CreateBuilder()
			=> new TariffLineItemBuilder()
				.WithLineItem(LineItemFactory.RandomId)
				.WithPoints(123)
				.WithTargetValue(new RuntimeTypedObject(0));
	}
}
