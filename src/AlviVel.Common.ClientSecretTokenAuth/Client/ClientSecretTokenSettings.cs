/*
 * Holds the values ClientSecretToken reads once in its constructor: the shared secret, the
 * audiences Validate accepts, and the token lifetime and clock-skew periods.
 */
using System.Collections.Generic;
using AlviVel.Common.Time;

namespace AlviVel.Common.ClientSecretTokenAuth.Client
{
  public class ClientSecretTokenSettings
  {
    public string ClientSecret { get; }
    public List<string> Audiences { get; }
    public TimePeriod TokenExpiryTimePeriod { get; }
    public TimePeriod AllowedClockSkewTimePeriod { get; }

    public ClientSecretTokenSettings(string clientSecret, List<string> audiences, TimePeriod tokenExpiryTimePeriod, TimePeriod allowedClockSkewTimePeriod)
    {
      ClientSecret = clientSecret;
      Audiences = audiences;
      TokenExpiryTimePeriod = tokenExpiryTimePeriod;
      AllowedClockSkewTimePeriod = allowedClockSkewTimePeriod;
    }

    public ClientSecretTokenSettings(string clientSecret, List<string> audiences)
    {
      ClientSecret = clientSecret;
      Audiences = audiences;
      // Both periods are set from DefaultTokenExpiryTimePeriod, which is ten minutes, the same
      // value DefaultClockSkewTimePeriod returns.
      TokenExpiryTimePeriod = ClientSecretToken.DefaultTokenExpiryTimePeriod();
      AllowedClockSkewTimePeriod = ClientSecretToken.DefaultTokenExpiryTimePeriod();
    }
  }
}
