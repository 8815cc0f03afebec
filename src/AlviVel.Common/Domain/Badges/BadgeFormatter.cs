/*
 * Produces a badge's title, description and progress message as strings by reading the format enum
 * stored in the badge's BadgeText, asking the matching injected selector for a strategy, and
 * calling that strategy's Format. The description path depends on the title path: MakeDescription
 * first builds the title and hands it, together with the dog and badge, to the description
 * strategy. A strategy that returns null makes the method throw InvalidOperationException instead
 * of passing null on.
 */
using System;
using AlviVel.Common.Domain.Badges.Text;
using AlviVel.Common.Interfaces.Mapping;

namespace AlviVel.Common.Domain.Badges
{
    public class BadgeFormatter
    {
        private readonly IConditionalSelector<BadgeDescriptionFormat, BadgeDescriptionFormatStrategy> _formatStrategySelector;
        private readonly IConditionalSelector<BadgeTitleFormat, BadgeTitleFormatStrategy> _titleStrategySelector;
        private readonly IConditionalSelector<ProgressMessageFormat, ProgressMessageFormatStrategy> _progressMessageStrategySelector;

        /// <summary>
        /// All three selectors are required; a null one is rejected here rather than failing later
        /// inside a Make method.
        /// </summary>
        public BadgeFormatter(
            IConditionalSelector<BadgeDescriptionFormat, BadgeDescriptionFormatStrategy> formatStrategySelector,
            IConditionalSelector<BadgeTitleFormat, BadgeTitleFormatStrategy> titleStrategySelector,
            IConditionalSelector<ProgressMessageFormat, ProgressMessageFormatStrategy> progressMessageStrategySelector)
        {
            if (formatStrategySelector == null)
            {
                throw new ArgumentNullException(nameof(formatStrategySelector));
            }

            if (titleStrategySelector == null)
            {
                throw new ArgumentNullException(nameof(titleStrategySelector));
            }

            if (progressMessageStrategySelector == null)
            {
                throw new ArgumentNullException(nameof(progressMessageStrategySelector));
            }

            _formatStrategySelector = formatStrategySelector;
            _titleStrategySelector = titleStrategySelector;
            _progressMessageStrategySelector = progressMessageStrategySelector;
        }

        public string MakeDescription(Dog dog, Badge badge)
        {
            if (dog == null)
            {
                throw new ArgumentNullException(nameof(dog));
            }

            if (badge == null)
            {
                throw new ArgumentNullException(nameof(badge));
            }

            // The title is formatted first with the badge's own TitleFormat so a description
            // template can include it; a failing title strategy therefore also fails the
            // description.
            string title = MakeTitle(badge);
            return _formatStrategySelector.SelectUsing(badge.Text.DescriptionFormat).Format((dog: dog, badge: badge, title: title)) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String AlviVel.Common.Domain.Badges.BadgeFormatter::MakeDescription(AlviVel.Common.Domain.Dog,AlviVel.Common.Domain.Badges.Badge)' is null.");
        }

        public string MakeTitle(Badge badge)
        {
            if (badge == null)
            {
                throw new ArgumentNullException(nameof(badge));
            }

            // Title strategies receive only the badge, so a title cannot vary by dog.
            return _titleStrategySelector.SelectUsing(badge.Text.TitleFormat).Format(badge) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String AlviVel.Common.Domain.Badges.BadgeFormatter::MakeTitle(AlviVel.Common.Domain.Badges.Badge)' is null.");
        }

        public string MakeProgressMessage(BadgeInProgress badgeInProgress)
        {
            if (badgeInProgress == null)
            {
                throw new ArgumentNullException(nameof(badgeInProgress));
            }
            

            // Takes the format from the wrapped badge's text but formats only the Progress value,
            // so the start time and badge details are not available to progress message
            // strategies.
            return _progressMessageStrategySelector.SelectUsing(badgeInProgress.Badge.Text.ProgressMessageFormat).Format(badgeInProgress.Progress) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String AlviVel.Common.Domain.Badges.BadgeFormatter::MakeProgressMessage(AlviVel.Common.Domain.Badges.BadgeInProgress)' is null.");
        }
    }
}
