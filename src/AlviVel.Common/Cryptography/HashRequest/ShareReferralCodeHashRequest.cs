/*
 * Supplies the message that a MessageAuthenticationCode hashes for a shared referral: the referral
 * code immediately followed by the dog name, with no separator, both required non-null.
 */
using System;

namespace AlviVel.Common.Cryptography.HashRequest
{
    public class ShareReferralCodeHashRequest : IHashRequest
    {
        private readonly string _referralCode;
        private readonly string _dogName;

        public ShareReferralCodeHashRequest(string referralCode, string dogName)
        {
            if (referralCode == null) throw new ArgumentNullException(nameof(referralCode));
            if (dogName == null) throw new ArgumentNullException(nameof(dogName));

            _referralCode = referralCode;
            _dogName = dogName;
        }

        public string GetMessage()
        {
            return _referralCode + _dogName;
        }
    }
}
