/*
 * Models one points tier: a score threshold, a text colour and a stored name from which it derives
 * resource keys for its localised names and the path of its image. The base DomainObject takes the
 * id and the created and modified timestamps. Every derived value is rebuilt from the name on each
 * read.
 */
using System;
using System.Drawing;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Localisation;
using AlviVel.Common.Support.Naming;

#nullable enable

namespace AlviVel.Common.Domain.Life.Tiers
{
    public class Tier : DomainObject
    {
        //---------------------------------------------------
        // Constant
        //---------------------------------------------------
        
        private static readonly IdentifierString ResourceFile = new IdentifierString("PointsResources");
        /// <summary>
        /// Both name keys live in the "PointsResources" file and combine a fixed prefix with the
        /// tier's stored name, so the plain name and the dog-tier name use different keys.
        /// </summary>
        private static readonly IdentifierString NamePrefix = new IdentifierString("TierName");
        private static readonly IdentifierString DogTierNamePrefix = new IdentifierString("DogTier");
    
        //---------------------------------------------------
        // Attributes
        //---------------------------------------------------
        
        private readonly string _name;
        
        //---------------------------------------------------
        // Properties
        //---------------------------------------------------
        
        public int Threshold { get; }
        
        public Color TextColor { get; }
        
        /// <summary>
        /// A new ResourceIdentifier is built on every access; nothing is cached.
        /// </summary>
        public ResourceIdentifier Name => new ResourceIdentifier(ResourceFile, NamePrefix + _name);
        
        public ResourceIdentifier DogTierName => new ResourceIdentifier(ResourceFile, DogTierNamePrefix + _name);
        
        /// <summary>
        /// The name is lower-cased with the current culture before use, so a tier named "Gold" maps
        /// to "Points/points_tier_gold.png".
        /// </summary>
        public NonEmptyString ImagePath => new NonEmptyString("Points/points_tier_" + _name.ToLower() + ".png");
        
        //---------------------------------------------------
        // Constructor
        //---------------------------------------------------
        
        public Tier(Guid id, ITraceableTimestamp created, ITraceableTimestamp modified,
            NonEmptyString name,
            int threshold, Color textColor) : base(id, created, modified)
        {
            // The constructor does no range checks, so any threshold, negative ones included, is
            // accepted as given.
            _name = name;
            Threshold = threshold;
            TextColor = textColor;
        }
    }
}
