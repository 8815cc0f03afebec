/*
 * Defines a badge as a domain object whose identity is its Guid Id alone: equality and hash code
 * both use only Id, so badges with different animation, text or target still compare equal when
 * their Ids match. The constructor requires every reference argument, and the getters hand the
 * stored values back. Because of the JsonConverter attribute, Newtonsoft.Json writes a badge
 * through BadgeJsonConverter as just its Id and rebuilds it on read by looking that Id up, so
 * Animation, Text and Target never travel in JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Validation;
using AlviVel.Common.Typing;

namespace AlviVel.Common.Domain.Badges
{
    [TypeQualifierAlias("Badge")]
    [JsonConverter(typeof(BadgeJsonConverter))]
    public class Badge : DomainObject, IEquatable<Badge>, IValidatable, IAwardable
    {
        private readonly BadgeAnimation _animation;
        private readonly BadgeText _text;
        private readonly RuntimeTypedObject _target;

        /// <summary>
        /// Every reference argument is rejected when null, so the getters below return the stored
        /// fields.
        /// </summary>
        public Badge(
            Guid id,
            ITraceableTimestamp created,
            ITraceableTimestamp modified,
            BadgeAnimation animation,
            BadgeText text,
            RuntimeTypedObject target)
            : base(id, created, modified)
        {
            if (created == null)
            {
                throw new ArgumentNullException(nameof(created));
            }

            if (modified == null)
            {
                throw new ArgumentNullException(nameof(modified));
            }

            if (animation == null)
            {
                throw new ArgumentNullException(nameof(animation));
            }

            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            _animation = animation;
            _text = text;
            _target = target;
        }

        public BadgeAnimation Animation
        {
            get
            {
                return _animation ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Domain.Badges.BadgeAnimation AlviVel.Common.Domain.Badges.Badge::Animation()' is null.");
            }
        }

        public BadgeText Text
        {
            get
            {
                return _text ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Domain.Badges.BadgeText AlviVel.Common.Domain.Badges.Badge::Text()' is null.");
            }
        }

        public RuntimeTypedObject Target
        {
            get
            {
                return _target ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Typing.RuntimeTypedObject AlviVel.Common.Domain.Badges.Badge::Target()' is null.");
            }
        }

        /// <summary>
        /// A null argument throws ArgumentNullException instead of returning false; an object that
        /// is not a Badge is unequal, and a Badge goes to the typed overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return obj is Badge badge && Equals(badge);
        }

        public bool Equals(Badge other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // Compares Ids only, matching GetHashCode, which is what lets Intersect, Contains and
            // IndexOf in BadgeSequence find a badge by Id.
            return Id.Equals(other?.Id);
        }

        /// <summary>
        /// Hashes only Id, so badges equal by Id share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return 2108858624 + EqualityComparer<Guid>.Default.GetHashCode(Id);
        }

        /// <summary>
        /// Excluded from Json.NET output; every Badge reports valid unless a derived type overrides
        /// this.
        /// </summary>
        [JsonIgnore]
        public virtual bool IsValid => true;
    }
}
