/*
 * Converts credentials between the legacy AuthCredentials type and BearerTokenAuthCredentials, in
 * both directions. The legacy-to-new direction copies just the tokens. The reverse direction also
 * needs an ISerialisation, which it hands to two extension calls to fill the legacy type's extra
 * constructor arguments.
 */
using System;
using NullGuard;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.Extensions
{
    public static class AuthCredentialExtensions
    {
      [return : AllowNull]
      public static BearerTokenAuthCredentials ToNewAuthCredentials([AllowNull] this AuthCredentials legacyCredentials)
      {
        if (legacyCredentials == null)
        {
          throw new ArgumentNullException(nameof(legacyCredentials));
        }

        // Only the access and refresh tokens are copied; nothing else from the legacy object
        // reaches the new one.
        return new BearerTokenAuthCredentials(legacyCredentials.AccessToken, legacyCredentials.RefreshToken);
      }

      [return : AllowNull]
      public static AuthCredentials ToLegacyCredentials
      (
        [AllowNull] this BearerTokenAuthCredentials newBearerTokenAuthCredentials,
        [AllowNull] ISerialisation serialisation
      )
      {
        if (newBearerTokenAuthCredentials == null)
        {
          throw new ArgumentNullException(nameof(newBearerTokenAuthCredentials));
        }

        if (serialisation == null)
        {
          throw new ArgumentNullException(nameof(serialisation));
        }

        // The arguments go in the order access token, expiry, refresh token, auth id. Both null
        // checks run before the extraction calls use the serialisation.
        return new AuthCredentials
        (
          newBearerTokenAuthCredentials.AccessToken,
          newBearerTokenAuthCredentials.ExtractExpiryFromToken(serialisation),
          newBearerTokenAuthCredentials.RefreshToken,
          newBearerTokenAuthCredentials.ExtractAuthIdFromToken(serialisation)
        );
      }
    }
}
