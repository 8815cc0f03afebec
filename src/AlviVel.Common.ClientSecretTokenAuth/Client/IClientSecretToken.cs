/*
 * Contract for creating a token for one audience and validating a token string into an optional
 * SecurityToken.
 */
using AlviVel.Maybe;
using Microsoft.IdentityModel.Tokens;

namespace AlviVel.Common.ClientSecretTokenAuth.Client
{
  public interface IClientSecretToken
  {
    string Create(string audience);
    Maybe<SecurityToken> Validate(string tokenString);
  }
}
