using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain.Life;
using AlviVel.Maybe;
using AlviVel.Sdk;

namespace AlviVel.Mobile.UI.Services.Images.SponsorLogo
{
    /// <summary>
    /// A dog's sponsor logo is the logo of the partner behind its sponsorship affiliation. A dog with
    /// no sponsor, or a sponsor that is not a partner with a logo, has none.
    /// </summary>
    public class SponsorLogoService : ISponsorLogoService
    {
        private readonly IValvoLiodk _sdk;

        public SponsorLogoService(IValvoLiodk sdk)
        {
            _sdk = sdk;
        }

        public async Task<Maybe<Guid>> GetLogoId(Guid dogId)
        {
            var maybeAffiliations = await _sdk.Domain.Get<Affiliations>(dogId);

            if (!maybeAffiliations.HasValue || !maybeAffiliations.Value.Sponsor.HasValue)
                return Maybe<Guid>.Nothing;

            var partnerInfo = maybeAffiliations.Value.Sponsor.Value.Affiliate.PartnerInfo;

            return partnerInfo.HasValue ? partnerInfo.Value.LogoId : Maybe<Guid>.Nothing;
        }
    }
}
