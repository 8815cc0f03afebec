/*
 * Collects the six values a Badge needs through chainable With methods, each storing one field and
 * returning the same builder, then passes them all to the Badge constructor in Build. Build reads
 * the fields when it is called, so one builder can produce several badges, and later With calls
 * affect only later builds.
 */
using System;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Typing;

namespace AlviVel.Common.DataGeneration.Builders.Domain.Badges
{
	public class BadgeBuilder : IBuilder<Badge>
	{
		/// <summary>
		/// Fields not set before Build keep their C# defaults, Guid.Empty for the id and null for
		/// the interface-typed timestamps.
		/// </summary>
		private Guid _id;
		private ITraceableTimestamp _created;
		private ITraceableTimestamp _modified;
		private BadgeAnimation _animation;
		private BadgeText _text;
		private RuntimeTypedObject _target;

		public BadgeBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}

		public BadgeBuilder WithCreated(ITraceableTimestamp created)
		{
			_created = created;
			return this;
		}

		public BadgeBuilder WithModified(ITraceableTimestamp modified)
		{
			_modified = modified;
			return this;
		}

		public BadgeBuilder WithAnimation(BadgeAnimation animation)
		{
			_animation = animation;
			return this;
		}

		public BadgeBuilder WithText(BadgeText text)
		{
			_text = text;
			return this;
		}

		public BadgeBuilder WithTarget(RuntimeTypedObject target)
		{
			_target = target;
			return this;
		}
		
		public Badge Build()
			=> new Badge(
				id: _id,
				created: _created,
				modified: _modified,
				animation: _animation,
				text: _text,
				target: _target);
	}
}
