/*
 * Builds a LineItem from an id and a localised description, and any field left unset reaches the
 * constructor as its C# default, Guid.Empty for the id.
 */
using System;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Evolution;
using AlviVel.Common.Localisation;

namespace AlviVel.Common.DataGeneration.Builders.Domain.Life
{
	public class LineItemBuilder : IBuilder<LineItem>
	{
		private Guid _id;
		private LocalisedString _description;
		
		public LineItemBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}
		
		public LineItemBuilder WithDescription(LocalisedString description)
		{
			_description = description;
			return this;
		}
		
		public LineItem Build()
		{
			return new LineItem(
				id: _id,
				description: _description);
		}
	}
}
