using System;

using NullGuard;

using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.DataTransferObjects
{
    /// <summary>
    /// Pair linking a <see cref="AlviVel.Common.Legacy.DTO.UserDog"/> with a <see cref="UserDog"/> Id held on a third-party service
    /// </summary>
    public class UserDogThirdPartyKey
    {
        private readonly string _thirdPartyKey;
        private readonly UserDog _userDog;

        [NotNull]
        public string ThirdPartyKey => _thirdPartyKey;

        /// <summary>
        /// The <see cref="AlviVel.Common.Legacy.DTO.UserDog"/>
        /// </summary>
        [NotNull]
        public UserDog UserDog => _userDog;

        public UserDogThirdPartyKey([NotNull] UserDog userDog, [NotNull] NonEmptyString thirdPartyKey)
        {
            // Both checks run even with NullGuard attributes so the null case fails here with the
            // parameter name, before any field is set.
            if (userDog == null)
            {
                throw new ArgumentNullException(nameof(userDog));
            }

            if (thirdPartyKey == null)
            {
                throw new ArgumentNullException(nameof(thirdPartyKey));
            }

            // NonEmptyString is stored as a plain string, so ThirdPartyKey keeps its non-empty
            // value but loses the wrapper type.
            _thirdPartyKey = thirdPartyKey;
            _userDog = userDog;
        }
    }
}
