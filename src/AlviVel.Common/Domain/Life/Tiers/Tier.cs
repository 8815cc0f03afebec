/*
 * Domain object for a membership tier. It stores a point threshold, a text colour and the raw tier
 * name, and from that name it derives the resource identifiers for its display names and the path
 * of its image. These derived values are built anew on every property access.
 */
using System;
using System.Drawing;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Localisation;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Domain.Life.Tiers
{
    public class Tier : DomainObject
    {
        /// <summary>
        /// All name resources live in PointsResources; the prefixes separate the plain tier name
        /// from the dog tier name.
        /// </summary>
        private static readonly IdentifierString ResourceFile = new IdentifierString("PointsResources");
        private static readonly IdentifierString NamePrefix = new IdentifierString("TierName");
        private static readonly IdentifierString DogTierNamePrefix = new IdentifierString("DogTier");

        private readonly string _name;

        public Tier(
            Guid id,
            ITraceableTimestamp created,
            ITraceableTimestamp modified,
            NonEmptyString name,
            int threshold,
            Color textColor
        ) : base(
            id,
            created,
            modified
        )
        {
            // These checks run only after the base constructor has already received created and
            // modified.
            if (created == null) throw new ArgumentNullException(nameof(created));
            if (modified == null) throw new ArgumentNullException(nameof(modified));
            if (name == null) throw new ArgumentNullException(nameof(name));
            // Kept as a string so it can be combined with the prefixes and lower-cased for the
            // image path.
            _name = name;
            // The threshold is not range-checked; TierService compares thresholds to find the next
            // tier.
            Threshold = threshold;
            TextColor = textColor;
        }

        public int Threshold { get; }
        public Color TextColor { get; }

        public ResourceIdentifier Name => new ResourceIdentifier(ResourceFile, NamePrefix + (_name)) ?? throw new InvalidOperationException("[NullGuard] Return value of property 'ResourceIdentifier Tier::Name' is null.");

        public ResourceIdentifier DogTierName =>
            new ResourceIdentifier(
                ResourceFile,
                DogTierNamePrefix + _name
            ) ?? throw new InvalidOperationException("[NullGuard] Return value of property 'ResourceIdentifier Tier::DogTierName' is null.");

        /// <summary>
        /// Lower-cases the name into a fixed path; for the name "Gold" this gives
        /// Points/points_tier_gold.png.
        /// </summary>
        public NonEmptyString ImagePath => new NonEmptyString($"Points/points_tier_{_name.ToLower()}.png") ?? throw new InvalidOperationException("[NullGuard] Return value of property 'NonEmptyString Tier::ImagePath' is null.");
    }
}
