/*
 * Holds the three base addresses for the auth, legacy and data APIs, fixed once at construction.
 * Each is exposed through a read-only property.
 */
using System;
using NullGuard;

namespace AlviVel.Sdk.Configuration
{
    public class ValvoLiodkBaseUrls
    {
        private readonly Uri _authApi;
        private readonly Uri _legacyApi;
        private readonly Uri _dataApi;

        public ValvoLiodkBaseUrls([AllowNull]Uri authApi, [AllowNull]Uri legacyApi, [AllowNull]Uri dataApi)
        {
            // Each address is required, and a null throws here even though the parameters are
            // marked AllowNull.
            if (authApi == null) throw new ArgumentNullException(nameof(authApi), "[NullGuard] authApi is null.");
            if (legacyApi == null) throw new ArgumentNullException(nameof(legacyApi), "[NullGuard] legacyApi is null.");
            if (dataApi == null) throw new ArgumentNullException(nameof(dataApi), "[NullGuard] dataApi is null.");

            _authApi = authApi;
            _legacyApi = legacyApi;
            _dataApi = dataApi;
        }

        /// <summary>
        /// The fields are readonly and set only after the constructor checks, so these throws
        /// cannot fire for an instance built through this constructor.
        /// </summary>
        public Uri AuthApi => _authApi ?? throw new InvalidOperationException($"[NullGuard] Return value of property 'System.Uri AlviVel.Sdk.Configuration.ValvoLiodkBaseUrls::AuthApi()' is null.");
        public Uri LegacyApi => _legacyApi ?? throw new InvalidOperationException($"[NullGuard] Return value of property 'System.Uri AlviVel.Sdk.Configuration.ValvoLiodkBaseUrls::LegacyApi()' is null.");
        public Uri DataApi => _dataApi ?? throw new InvalidOperationException($"[NullGuard] Return value of property 'System.Uri AlviVel.Sdk.Configuration.ValvoLiodkBaseUrls::DataApi()' is null.");
    }
}
