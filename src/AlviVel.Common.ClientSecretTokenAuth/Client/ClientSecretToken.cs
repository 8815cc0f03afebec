/*
 * Issues and checks HMAC-SHA256-signed JWTs whose key is derived from one shared client secret, so
 * the creating and validating sides must be configured with the same secret. The constructor
 * captures the clock, logger and settings once. Create stamps a token for a single audience, with
 * a lifetime that starts at the current UTC time. Validate checks the signature, the fixed issuer,
 * the audience list and the lifetime against that same secret. Each validation failure it handles
 * is logged and returned as Nothing instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Text;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using Microsoft.IdentityModel.Logging;
using Microsoft.IdentityModel.Tokens;

namespace AlviVel.Common.ClientSecretTokenAuth.Client
{
  public class ClientSecretToken : IClientSecretToken
  {
    private readonly ITimeNow _timeNow;
    private readonly ILogger _logger;
    /// <summary>
    /// Every validation failure handled in Validate is logged at this fixed level.
    /// </summary>
    private readonly LogLevel _loggingLevel = LogLevel.Debug;
    private readonly string _clientSecret;
    private readonly List<string> _audiences;
    private readonly TimePeriod _tokenExpiryTimeperiod;
    private readonly TimePeriod _allowedClockSkewTimeperiod;
    private const int MinSecretLen = 12;
    /// <summary>
    /// Written into each created token and required of each validated one, so a token with any
    /// other issuer string fails validation.
    /// </summary>
    private const string Issuer = "ClientSecretToken";

    public ClientSecretToken(ITimeNow timeNow, ILogger logger, ClientSecretTokenSettings clientSecretTokenSettings)
    {
      _timeNow = timeNow;
      _logger = logger;
      // Short secrets are rejected at construction, so no instance ever holds one: a 12-character
      // secret passes and an 11-character one throws.
      if (clientSecretTokenSettings.ClientSecret.ToString().Length < MinSecretLen)
      {
        throw new ArgumentException($"Client secret must be at least {MinSecretLen} characters");
      }
      _clientSecret = clientSecretTokenSettings.ClientSecret;
      _audiences = clientSecretTokenSettings.Audiences;
      _tokenExpiryTimeperiod = clientSecretTokenSettings.TokenExpiryTimePeriod;
      _allowedClockSkewTimeperiod = clientSecretTokenSettings.AllowedClockSkewTimePeriod;
    }

    public static TimePeriod DefaultTokenExpiryTimePeriod() => TimePeriod.FromMinutes(10);

    public static TimePeriod DefaultClockSkewTimePeriod() => TimePeriod.FromMinutes(10);

    public string Create(string audience)
    {
      // Null and empty audiences throw before any key or signing work is done.
      if (string.IsNullOrEmpty(audience))
      {
        throw new ArgumentException("Audience was null or empty.");
      }
      var tokenHandler = TokenHandler();
      var signingCredentials = new SigningCredentials(SigningKey(_clientSecret), SecurityAlgorithms.HmacSha256);
      var now = _timeNow.UtcNow;
      // start serves as both NotBefore and IssuedAt, and end is start plus the expiry period; a
      // token made at 12:00 with the ten-minute default expires at 12:10.
      var start = TimeConvert.ToDateTime(now);
      var end = TimeConvert.ToDateTime(now.AddPeriod(_tokenExpiryTimeperiod));
      var tokenDescriptor = new SecurityTokenDescriptor
      {
        SigningCredentials = signingCredentials,
        NotBefore = start,
        Issuer = Issuer,
        IssuedAt = start,
        Expires = end,
        Audience = audience
      };

      var token = tokenHandler.CreateToken(tokenDescriptor);
      // WriteToken serialises the signed token into the compact dot-separated JWT string that
      // Validate takes.
      return tokenHandler.WriteToken(token);
    }

    public Maybe<SecurityToken> Validate(string tokenString)
    {
      // A token passes only if its audience is in the configured list. With a ten-minute skew, a
      // token valid from 12:00 to 12:10 is accepted by the validator's clock from 11:50 until
      // 12:20.
      var validationParameters = new TokenValidationParameters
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
      var tokenHandler = TokenHandler();
      // ShowPII is a process-wide static; it is kept off so token and key details stay masked in
      // logs on every thread.
      IdentityModelEventSource.ShowPII = false;
      // Stays Nothing unless ValidateToken returns without throwing, so each caught failure ends
      // in Nothing.
      Maybe<SecurityToken> token = Maybe<SecurityToken>.Nothing;
      try
      {
        SecurityToken validatedToken;
        tokenHandler.ValidateToken(tokenString, validationParameters, out validatedToken);
        token = validatedToken.ToMaybe();
      }
      catch (Exception e) when (e is ArgumentNullException)
      {
        // ArgumentNullException derives from ArgumentException, so this filter must stay ahead of
        // the ArgumentException one or null input would get the format message.
        _logger.Log(_loggingLevel, this, e, "Security token was null or whitespace");
      }
      catch (Exception e) when (e is SecurityTokenInvalidSignatureException)
      {
        _logger.Log(_loggingLevel, this, e, "Security token signature was invalid");
      }
      catch (Exception e) when (e is SecurityTokenExpiredException)
      {
        _logger.Log(_loggingLevel, this, e, "Security token has expired");
      }
      catch (Exception e) when (e is ArgumentException)
      {
        // An exception matched by none of these filters is not caught and reaches the caller of
        // Validate.
        _logger.Log(_loggingLevel, this, e, "Invalid format security token");
      }
      catch (Exception e) when (e is SecurityTokenNoExpirationException)
      {
        _logger.Log(_loggingLevel, this, e, "No expiration time in token");
      }
      catch (Exception e) when (e is SecurityTokenInvalidAudienceException)
      {
        // The expected audiences are joined with commas, for example "a,b" for two entries.
        _logger.Log(_loggingLevel, this, e, $"Invalid audience in token, should be - {string.Join(",", _audiences)}");
      }
      catch (Exception e) when (e is SecurityTokenInvalidIssuerException)
      {
        _logger.Log(_loggingLevel, this, e, $"Invalid issuer in token, should be - {Issuer}");
      }
      catch (Exception e) when (e is SecurityTokenNotYetValidException)
      {
        _logger.Log(_loggingLevel, this, e, "Token is not yet valid");
      }
      catch (Exception e) when (e is SecurityTokenInvalidLifetimeException)
      {
        _logger.Log(_loggingLevel, this, e, "Invalid security lifetime");
      }
      finally
      {
        IdentityModelEventSource.ShowPII = false;
      }
      return token;
    }

    private static SymmetricSecurityKey SigningKey(string clientSecret)
    {
      // The key bytes are the ASCII encoding of the secret, so Create and Validate derive the
      // identical key from the same secret.
      var clientSecretBytes = Encoding.ASCII.GetBytes(clientSecret);
      return new SymmetricSecurityKey(clientSecretBytes);
    }

    protected virtual JwtSecurityTokenHandler TokenHandler() => new JwtSecurityTokenHandler();  //protected, because we want to expose it in testing
  }
}
