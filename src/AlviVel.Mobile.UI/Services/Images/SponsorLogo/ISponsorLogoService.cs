/*
 * Declares an async lookup from a dog id to a Maybe logo id.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Images.SponsorLogo
{
    public interface ISponsorLogoService
    {
        Task<Maybe<Guid>> GetLogoId(Guid dogId);
    }
}
