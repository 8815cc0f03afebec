/*
 * Gathers the resource key bases and the three format choices that make up a BadgeText, then
 * builds it in one constructor call. Each With method overwrites one field and returns the
 * builder, so calls may come in any order and a repeated call keeps the last value.
 * BadgeTextFactory.CreateBuilder gives a builder with every field preset.
 */
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Evolution;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Builders.Domain.Badges
{
	public class BadgeTextBuilder : IBuilder<BadgeText>
	{
		private IdentifierString _sequenceResourceKeyBase;
		/// <summary>
		/// Optional second key base. If it is never set it stays at the default of
		/// Maybe&lt;IdentifierString&gt;, which BadgeTextFactory avoids by setting Nothing
		/// explicitly.
		/// </summary>
		private Maybe<IdentifierString> _instanceResourceKeyBase;
		private BadgeDescriptionFormat _descriptionFormat;
		private BadgeTitleFormat _titleFormat;
		private ProgressMessageFormat _progressMessageFormat;

		public BadgeTextBuilder WithSequenceResourceKeyBase(IdentifierString sequenceResourceKeyBase)
		{
			_sequenceResourceKeyBase = sequenceResourceKeyBase;
			return this;
		}

		public BadgeTextBuilder WithInstanceResourceKeyBase(Maybe<IdentifierString> instanceResourceKeyBase)
		{
			_instanceResourceKeyBase = instanceResourceKeyBase;
			return this;
		}

		public BadgeTextBuilder WithDescriptionFormat(BadgeDescriptionFormat descriptionFormat)
		{
			_descriptionFormat = descriptionFormat;
			return this;
		}

		public BadgeTextBuilder WithTitleFormat(BadgeTitleFormat titleFormat)
		{
			_titleFormat = titleFormat;
			return this;
		}

		public BadgeTextBuilder WithProgressMessageFormat(ProgressMessageFormat progressMessageFormat)
		{
			_progressMessageFormat = progressMessageFormat;
			return this;
		}
		
		public BadgeText Build()
			=> new BadgeText(
				sequenceResourceKeyBase: _sequenceResourceKeyBase,
				instanceResourceKeyBase: _instanceResourceKeyBase,
				descriptionFormat: _descriptionFormat,
				titleFormat: _titleFormat,
				progressMessageFormat: _progressMessageFormat);
	}
}
