/*
 * Immutable holder for ClientSecretToken's configuration: the secret, the accepted audiences and
 * two time periods. The long constructor takes every value, while the short one fills both periods
 * with 10-minute defaults taken from ClientSecretToken. The secret's minimum length is not checked
 * here; ClientSecretToken checks it when it is constructed.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;

namespace AlviVel.Common.Authentication
{
	public class ClientSecretTokenSettings
	{
		[NotNull] private readonly NonEmptyString _clientSecret;
		/// <summary>
		/// Kept by reference rather than copied, and ClientSecretToken stores the same reference.
		/// Later changes made by the caller therefore change which audiences Validate accepts.
		/// </summary>
		[NotNull] private readonly List<string> _audiences;
		[NotNull] private readonly TimePeriod _tokenExpiryTimePeriod;
		[NotNull] private readonly TimePeriod _allowedClockSkewTimePeriod;

		[NotNull]
		public NonEmptyString ClientSecret => _clientSecret;

		[NotNull]
		public List<string> Audiences => _audiences;

		[NotNull]
		public TimePeriod TokenExpiryTimePeriod => _tokenExpiryTimePeriod;

		[NotNull]
		public TimePeriod AllowedClockSkewTimePeriod => _allowedClockSkewTimePeriod;

		public ClientSecretTokenSettings([NotNull] NonEmptyString clientSecret, [NotNull] List<string> audiences, [NotNull] TimePeriod tokenExpiryTimePeriod, [NotNull] TimePeriod allowedClockSkewTimePeriod)
		{
			_clientSecret = clientSecret;
			_audiences = audiences;
			_tokenExpiryTimePeriod = tokenExpiryTimePeriod;
			_allowedClockSkewTimePeriod = allowedClockSkewTimePeriod;
		}

		public ClientSecretTokenSettings([NotNull] NonEmptyString clientSecret, [NotNull] List<string> audiences)
		{
			_clientSecret = clientSecret;
			_audiences = audiences;
			_tokenExpiryTimePeriod = ClientSecretToken.DefaultTokenExpiryTimePeriod();
			_allowedClockSkewTimePeriod = ClientSecretToken.DefaultTokenExpiryTimePeriod();
		}
	}
}
