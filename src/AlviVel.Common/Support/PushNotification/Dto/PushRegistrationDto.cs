using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace AlviVel.Common.Support.PushNotification.Dto
{
    /// <summary>
    ///     Represents a push registration request.
    /// </summary>
    public class PushRegistrationDto : PushTagsDto
    {
        private readonly string _token;

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="token">Device push token received from platform.</param>
        /// <param name="platform">Device platform type.</param>
        /// <param name="tags">Push tags to register device under.</param>
        /// <exception cref="ArgumentNullException">Thrown when either of the arguments are null.</exception>
        public PushRegistrationDto(string token, PushNotificationPlatform platform, List<string> tags) : base(tags)
        {
            // The base constructor checks tags before token, so null tags is reported before a
            // null token.
            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            if (tags == null)
            {
                throw new ArgumentNullException(nameof(tags));
            }

            // Platform is serialised as the enum name, not its number.
            _token = token;
            Platform = platform;
        }

        /// <summary>
        ///     Device push token received from platform.
        /// </summary>
        public string Token => _token ??
                               throw new InvalidOperationException(
                                   "[NullGuard] Return value of property 'System.String AlviVel.Common.Support.PushNotification.Dto.PushRegistrationDto::Token()' is null.");

        /// <summary>
        ///     Device platform type.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PushNotificationPlatform Platform { get; }
    }
}
