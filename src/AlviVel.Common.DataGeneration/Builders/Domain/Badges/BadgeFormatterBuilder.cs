/*
 * Assembles a BadgeFormatter from three conditional selectors, one each for description, title and
 * progress-message formats, each choosing a strategy for a format value. The With methods store a
 * selector and return the builder for chaining, and Build hands all three to the BadgeFormatter
 * constructor by name. Nothing here supplies defaults, so a selector never set reaches the
 * constructor as null.
 */
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Domain.Badges.Text;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Mapping;

namespace AlviVel.Common.DataGeneration.Builders.Domain.Badges
{
	public class BadgeFormatterBuilder : IBuilder<BadgeFormatter>
	{
		/// <summary>
		/// Chooses a BadgeDescriptionFormatStrategy for a BadgeDescriptionFormat and is passed on
		/// as the formatter's formatStrategySelector argument.
		/// </summary>
		private IConditionalSelector<BadgeDescriptionFormat, BadgeDescriptionFormatStrategy> _formatStrategySelector;
		private IConditionalSelector<BadgeTitleFormat, BadgeTitleFormatStrategy> _titleStrategySelector;
		private IConditionalSelector<ProgressMessageFormat, ProgressMessageFormatStrategy> _progressMessageStrategySelector;

		public BadgeFormatterBuilder WithFormatStrategySelector(
			IConditionalSelector<BadgeDescriptionFormat, BadgeDescriptionFormatStrategy> formatStrategySelector)
		{
			_formatStrategySelector = formatStrategySelector;
			return this;
		}

		public BadgeFormatterBuilder WithTitleStrategySelector(
			IConditionalSelector<BadgeTitleFormat, BadgeTitleFormatStrategy> titleStrategySelector)
		{
			_titleStrategySelector = titleStrategySelector;
			return this;
		}

		public BadgeFormatterBuilder WithProgressMessageStrategySelector(
			IConditionalSelector<ProgressMessageFormat, ProgressMessageFormatStrategy> progressMessageStrategySelector)
		{
			_progressMessageStrategySelector = progressMessageStrategySelector;
			return this;
		}

		public BadgeFormatter Build()
			=> new BadgeFormatter(
					formatStrategySelector: _formatStrategySelector,
					titleStrategySelector: _titleStrategySelector,
					progressMessageStrategySelector: _progressMessageStrategySelector);
	}
}
