/*
 * Holds the resource key parts and the three format choices for a badge's text. Keys are built by
 * joining IdentifierString parts with a suffix: sequence-level keys use only the sequence base,
 * while instance-level keys put the optional instance base between the two and come back as
 * Nothing when there is no instance base. BadgeFormatter reads DescriptionFormat, TitleFormat and
 * ProgressMessageFormat to pick which strategy renders each string.
 */
using System;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Badges
{
    public class BadgeText
    {
        /// <summary>
        /// Shared first part of every key built here.
        /// </summary>
        private readonly IdentifierString _sequenceResourceKeyBase;
        /// <summary>
        /// When this holds no value, every Instance key property returns Nothing.
        /// </summary>
        private readonly Maybe<IdentifierString> _instanceResourceKeyBase;
        
        public BadgeText(
            IdentifierString sequenceResourceKeyBase,
            Maybe<IdentifierString> instanceResourceKeyBase,
            BadgeDescriptionFormat descriptionFormat,
            BadgeTitleFormat titleFormat,
            ProgressMessageFormat progressMessageFormat)
        {
            if (sequenceResourceKeyBase == null)
            {
                throw new ArgumentNullException(nameof(sequenceResourceKeyBase));
            }

            // The Maybe wrapper itself must exist even when it holds no value.
            if (instanceResourceKeyBase == null)
            {
                throw new ArgumentNullException(nameof(instanceResourceKeyBase));
            }

            _sequenceResourceKeyBase = sequenceResourceKeyBase;
            _instanceResourceKeyBase = instanceResourceKeyBase;
            DescriptionFormat = descriptionFormat;
            TitleFormat = titleFormat;
            ProgressMessageFormat = progressMessageFormat;
        }

        public IdentifierString SequenceResourceKeyBase => _sequenceResourceKeyBase ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Naming.IdentifierString AlviVel.Common.Domain.Badges.BadgeText::SequenceResourceKeyBase()' is null.");
        public Maybe<IdentifierString> InstanceResourceKeyBase => _instanceResourceKeyBase ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Support.Naming.IdentifierString> AlviVel.Common.Domain.Badges.BadgeText::InstanceResourceKeyBase()' is null.");
        /// <summary>
        /// Read by BadgeFormatter.MakeDescription to pick the description strategy.
        /// </summary>
        public BadgeDescriptionFormat DescriptionFormat { get; }
        /// <summary>
        /// Used by MakeTitle, and therefore also by MakeDescription, which formats the title first.
        /// </summary>
        public BadgeTitleFormat TitleFormat { get; }
        /// <summary>
        /// Selects the strategy that renders the Progress value in MakeProgressMessage.
        /// </summary>
        public ProgressMessageFormat ProgressMessageFormat { get; }
        /// <summary>
        /// Sequence base followed by "Description"; both sequence keys are always available because
        /// the base is required.
        /// </summary>
        public IdentifierString SequenceDescriptionKeyBase => SequenceResourceKeyBase + "Description" ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Naming.IdentifierString AlviVel.Common.Domain.Badges.BadgeText::SequenceDescriptionKeyBase()' is null.");
        public IdentifierString SequenceTitleKeyBase => SequenceResourceKeyBase + "Title" ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Naming.IdentifierString AlviVel.Common.Domain.Badges.BadgeText::SequenceTitleKeyBase()' is null.");
        public Maybe<IdentifierString> InstanceDescriptionKeyBase {
            get {
                // Checked first so that Value is read only when a value is present.
                if (!InstanceResourceKeyBase.HasValue)
                {
                    return Maybe<IdentifierString>.Nothing ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Support.Naming.IdentifierString> AlviVel.Common.Domain.Badges.BadgeText::InstanceDescriptionKeyBase()' is null.");
                }

                return (SequenceResourceKeyBase + InstanceResourceKeyBase.Value + "Description").ToMaybe() ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Support.Naming.IdentifierString> AlviVel.Common.Domain.Badges.BadgeText::InstanceDescriptionKeyBase()' is null.");
            }
        }

        public Maybe<IdentifierString> InstanceTitleKeyBase {
            get {
                if (!InstanceResourceKeyBase.HasValue)
                {
                    return Maybe<IdentifierString>.Nothing ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Support.Naming.IdentifierString> AlviVel.Common.Domain.Badges.BadgeText::InstanceTitleKeyBase()' is null.");
                }

                return (SequenceResourceKeyBase + InstanceResourceKeyBase.Value + "Title").ToMaybe() ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Support.Naming.IdentifierString> AlviVel.Common.Domain.Badges.BadgeText::InstanceTitleKeyBase()' is null.");
            }
        }

        public Maybe<IdentifierString> InstanceBodyKeyBase {
            get {
                if (!InstanceResourceKeyBase.HasValue)
                {
                    return Maybe<IdentifierString>.Nothing ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Support.Naming.IdentifierString> AlviVel.Common.Domain.Badges.BadgeText::InstanceBodyKeyBase()' is null.");
                }

                // Only the instance level has a Body key; when InstanceResourceKeyBase holds no
                // value there is no body key at all.
                return (SequenceResourceKeyBase + InstanceResourceKeyBase.Value + "Body").ToMaybe() ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Support.Naming.IdentifierString> AlviVel.Common.Domain.Badges.BadgeText::InstanceBodyKeyBase()' is null.");
            }
        }
    }
}
