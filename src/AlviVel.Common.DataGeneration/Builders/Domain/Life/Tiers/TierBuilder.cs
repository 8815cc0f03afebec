/*
 * Builds a Tier from an id, created and modified timestamps, a name, an integer threshold and a
 * text colour, each stored by a chainable With method and passed by name in Build. It implements
 * no builder interface, so callers call Build on it directly.
 */
using System;
using System.Drawing;
using AlviVel.Common.Domain.Life.Tiers;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.DataGeneration.Builders.Domain.Life.Tiers
{
	public class TierBuilder
	{
		private Guid _id;
		private ITraceableTimestamp _created;
		private ITraceableTimestamp _modified;
		private NonEmptyString _name;
		private int _threshold;
		/// <summary>
		/// System.Drawing.Color is a struct, so an unset colour is Color.Empty rather than null.
		/// </summary>
		private Color _textColor;

		public TierBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}

		public TierBuilder WithCreated(ITraceableTimestamp created)
		{
			_created = created;
			return this;
		}

		public TierBuilder WithModified(ITraceableTimestamp modified)
		{
			_modified = modified;
			return this;
		}

		public TierBuilder WithName(NonEmptyString name)
		{
			_name = name;
			return this;
		}

		public TierBuilder WithThreshold(int threshold)
		{
			_threshold = threshold;
			return this;
		}

		public TierBuilder WithTextColor(Color textColor)
		{
			_textColor = textColor;
			return this;
		}

		public Tier Build()
			=> new Tier(
				id: _id,
				created: _created,
				modified: _modified,
				name: _name,
				threshold: _threshold,
				textColor: _textColor);
	}
}
