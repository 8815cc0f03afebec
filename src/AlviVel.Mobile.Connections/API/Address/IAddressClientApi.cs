/*
 * Declares the async client contract for addresses: country lookups, postal code validation, and
 * address search, fetch, creation and update. GetAddresses wraps a Maybe inside the Result, so a
 * successful call may still carry no addresses.
 */
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Address
{
    using Address = AlviVel.Common.Legacy.DTO.Address;
    public interface IAddressClientApi
    {
        Task<Result<Countries>> GetListOfCountries();
        Task<Result<Country>> GetCountryByAlpha2Code(string alpha2Code);
        Task<Result<bool>> ValidatePostalCode(string postalcode);
        Task<Result<Maybe<Addresses>>> GetAddresses(string postalCode);
        Task<Result<Address>> GetAddressById(Guid addressId);
        Task<Result<Address>> CreateAddress(Address address);
        Task<Result<Address>> UpdateAddress(Address address);
    }
}
