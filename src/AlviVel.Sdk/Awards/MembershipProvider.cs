/*
 * Exposes a dog's membership to the awards code by forwarding each lookup to the membership SDK
 * part, adding no caching or checks of its own.
 */
using System.Threading.Tasks;
using AlviVel.Common.Awards.Awards.Services;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Life;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using AlviVel.Sdk.Parts;

namespace AlviVel.Sdk.Awards
{
    public class MembershipProvider : IMembershipProvider
    {
        private readonly IMembershipSdkPart _membershipSdkPart;
        public MembershipProvider(IMembershipSdkPart membershipSdkPart)
        {
            _membershipSdkPart = membershipSdkPart;
        }
        public Task<Result<Maybe<Membership>>> GetMembership(Id<Dog> dogId)
        {
            return _membershipSdkPart.GetMembership(dogId);
        }
    }
}
