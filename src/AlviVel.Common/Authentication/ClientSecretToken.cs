/*
 * Issues and checks JSON Web Tokens signed with HMAC-SHA256 under a shared client secret. The
 * settings supply the secret, the accepted audiences, the token lifetime and the allowed clock
 * skew. Create signs a token for one audience that expires after the lifetime. Validate checks the
 * signature, the fixed issuer, the audience and the lifetime, and logs recognised failures before
 * returning Nothing. Both methods build the key through SigningKey, so a token validates only
 * under the same secret.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Text;
using JetBrains.Annotations;
using Microsoft.IdentityModel.Logging;
using Microsoft.IdentityModel.Tokens;
using AlviVel.Common.Logging;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Authentication
{
	public class ClientSecretToken : IClientSecretToken
	{
		private readonly ITimeNow _timeNow;
		private readonly ILogger _logger;

		private readonly string _clientSecret;
		private readonly List<string> _audiences;
		private readonly TimePeriod _tokenExpiryTimeperiod;
		private readonly TimePeriod _allowedClockSkewTimeperiod;

		/// <summary>
		/// The constructor throws ArgumentException when the secret's string form is shorter than
		/// this.
		/// </summary>
		private const int MinSecretLen = 12;
		private readonly LogLevel _loggingLevel;

		/// <summary>
		/// Written into every created token and required by Validate, so a token must carry this
		/// exact issuer to pass.
		/// </summary>
		private const string Issuer = "ClientSecretToken";

		public ClientSecretToken([NotNull] ITimeNow timeNow, [NotNull] ILogger logger, [NotNull] ClientSecretTokenSettings clientSecretTokenSettings)
		{
			// Level used for every validation-failure entry that Validate logs.
			_loggingLevel = LogLevel.Info;
			_timeNow = timeNow;
			_logger = logger;

			if (clientSecretTokenSettings.ClientSecret.ToString().Length < MinSecretLen)
			{
				throw new ArgumentException($"Client secret must be at least {MinSecretLen} characters");
			}
			_clientSecret = clientSecretTokenSettings.ClientSecret;
			_audiences = clientSecretTokenSettings.Audiences;
			_tokenExpiryTimeperiod = clientSecretTokenSettings.TokenExpiryTimePeriod;
			_allowedClockSkewTimeperiod = clientSecretTokenSettings.AllowedClockSkewTimePeriod;
		}

		public static TimePeriod DefaultTokenExpiryTimePeriod()
		{
			return TimePeriod.FromMinutes(10);
		}

		public static TimePeriod DefaultClockSkewTimePeriod()
		{
			return TimePeriod.FromMinutes(10);
		}

		public NonEmptyString Create([NotNull] NonEmptyString audience)
		{
			var tokenHandler = TokenHandler();
			var signingCredentials = new SigningCredentials(SigningKey(_clientSecret), SecurityAlgorithms.HmacSha256);
			var timeNow = _timeNow.UtcNow;
			var dateTimeNow = TimeConvert.ToDateTime(timeNow);
			// Expiry is now plus the configured period. Example: with a 10-minute lifetime and a
			// 10-minute skew, a token made at 12:00 expires at 12:10 but still validates until
			// about 12:20.
			var dateTimeNowOffset = TimeConvert.ToDateTime(timeNow.AddPeriod(_tokenExpiryTimeperiod));

			var tokenDescriptor = new SecurityTokenDescriptor
			{
				SigningCredentials = signingCredentials,
				NotBefore = dateTimeNow,
				Issuer = Issuer,
				IssuedAt = dateTimeNow,
				Expires = dateTimeNowOffset,
				Audience = audience
			};

			var securityToken = tokenHandler.CreateToken(tokenDescriptor);
			return new NonEmptyString(tokenHandler.WriteToken(securityToken));
		}

		public Maybe<SecurityToken> Validate([NotNull] NonEmptyString tokenString)
		{
			// A token without an expiry is rejected, and a token created for an audience outside
			// _audiences fails the audience check.
			var tokenValidationParameters = new TokenValidationParameters
			{
				ValidateAudience = true,
				ValidAudiences = _audiences,
				ValidateIssuer = true,
				ValidIssuer = Issuer,
				ValidateIssuerSigningKey = true,
				IssuerSigningKey = SigningKey(_clientSecret),
				RequireExpirationTime = true,
				ValidateLifetime = true,
				ClockSkew = TimeConvert.ToTimespan(_allowedClockSkewTimeperiod)
			};

			var handler = TokenHandler();

			// ShowPII is a process-wide static; it is kept off so token and key details stay masked
			// in logs on every thread.
			IdentityModelEventSource.ShowPII = false;

			Maybe<SecurityToken> validatedToken = Maybe<SecurityToken>.Nothing;
			try
			{
				handler.ValidateToken(tokenString, tokenValidationParameters, out var out_token);
				validatedToken = out_token.ToMaybe();
			}
			catch (Exception e)
			{
				// The first matching case wins, and the ArgumentException case also matches its
				// subclasses. Each listed failure is logged and leaves the result as Nothing,
				// while any other exception is rethrown to the caller.
				switch (e)
				{
					case SecurityTokenInvalidSignatureException _:
						_logger.Log(_loggingLevel, this, e, "Security token signature was invalid");
						break;

					case SecurityTokenExpiredException _:
						_logger.Log(_loggingLevel, this, e, "Security token has expired");
						break;

					case ArgumentException _:
						_logger.Log(_loggingLevel, this, e, "Invalid format security token");
						break;

					case SecurityTokenNoExpirationException _:
						_logger.Log(_loggingLevel, this, e, "No expiration time in token");
						break;

					case SecurityTokenInvalidAudienceException _:
						_logger.Log(_loggingLevel, this, e, "Invalid audience in token, should be - " + string.Join(",", _audiences));
						break;

					case SecurityTokenInvalidIssuerException _:
						_logger.Log(_loggingLevel, this, e, $"Invalid issuer in token, should be - {Issuer}");
						break;

					case SecurityTokenNotYetValidException _:
						_logger.Log(_loggingLevel, this, e, "Token is not yet valid");
						break;

					case SecurityTokenInvalidLifetimeException _:
						_logger.Log(_loggingLevel, this, e, "Invalid security lifetime");
						break;

					default:
						throw;
				}
			}

			IdentityModelEventSource.ShowPII = false;

			return validatedToken;
		}

		private static SymmetricSecurityKey SigningKey(string clientSecret)
		{
			// Create and Validate derive identical key bytes from the same secret through this
			// method.
			var keyBytes = Encoding.ASCII.GetBytes(clientSecret);
			return new SymmetricSecurityKey(keyBytes);
		}

		/// <summary>
		/// Virtual so a subclass can supply its own handler; each call makes a new one.
		/// </summary>
		protected virtual JwtSecurityTokenHandler TokenHandler()
		{
			return new JwtSecurityTokenHandler();
		}
	}
}
