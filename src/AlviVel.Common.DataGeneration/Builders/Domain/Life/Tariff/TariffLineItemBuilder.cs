/*
 * Builds a TariffLineItem from a line item, a points value, a runtime-typed target value and a
 * display order. TariffLineItemFactory.CreateBuilder presets all but the display order, which
 * therefore stays 0 unless WithDisplayOrder is called.
 */
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.Life.Tariffs;
using AlviVel.Common.Evolution;
using AlviVel.Common.Typing;

namespace AlviVel.Common.DataGeneration.Builders.Domain.Life.Tariff
{
	public class TariffLineItemBuilder : IBuilder<TariffLineItem>
	{
		private LineItem _lineItem;
		private int _points;
		private RuntimeTypedObject _targetValue;
		/// <summary>
		/// A plain int passed through unchanged; the builder does not check it against the orders
		/// of other items.
		/// </summary>
		private int _displayOrder;

		public TariffLineItemBuilder WithLineItem(LineItem lineItem)
		{
			_lineItem = lineItem;
			return this;
		}

		public TariffLineItemBuilder WithPoints(int points)
		{
			_points = points;
			return this;
		}

		public TariffLineItemBuilder WithTargetValue(RuntimeTypedObject targetValue)
		{
			_targetValue = targetValue;
			return this;
		}

		public TariffLineItemBuilder WithDisplayOrder(int displayOrder)
		{
			_displayOrder = displayOrder;
			return this;
		}

		public TariffLineItem Build()
			=> new TariffLineItem(
				lineItem: _lineItem,
				points: _points,
				targetValue: _targetValue,
				displayOrder: _displayOrder);
	}
}
