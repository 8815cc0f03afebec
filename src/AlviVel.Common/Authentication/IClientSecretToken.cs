/*
 * Contract for creating a signed token for an audience and for validating one; Validate returns
 * Nothing when it rejects the token.
 */
using Microsoft.IdentityModel.Tokens;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;

namespace AlviVel.Common.Authentication
{
	public interface IClientSecretToken
	{
		NonEmptyString Create(NonEmptyString audience);
		Maybe<SecurityToken> Validate(NonEmptyString tokenString);
	}
}
