/*
 * Fetches country lists, single countries, postal-code checks and user addresses from the REST
 * backend, and creates or updates a user's address. Every public method first checks that auth
 * credentials are stored, and if none are, returns UserNotAuthorised without sending any request.
 * GetListOfCountries builds its authenticated resource by hand and retries through a Polly policy.
 * The other methods pass an endpoint to the inherited PerformGet, PerformPost or PerformPut
 * helpers and turn the reply into a typed Result with ExtractResponse. Country endpoints take the
 * current culture's name, and address endpoints take the user id held in application state.
 */
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Service;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Interfaces.Storage;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using AlviVel.Common.Error.Errors;
using AlviVel.Mobile.State;
using AlviVel.Common.Client.Results;
using Polly.Retry;
using Polly;
using AlviVel.Sdk.ClientApi;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Connections.API.Address
{
    using Address = AlviVel.Common.Legacy.DTO.Address;
    public class AddressClientApi : AlviVelApiBase, IAddressClientApi
    {
        /// <summary>
        /// Supplies the culture name that is passed into the country endpoints.
        /// </summary>
        private readonly ICultureAccessor _cultureAccessor;
        /// <summary>
        /// Source of UserId for the per-user address endpoints; it is read on each call, not cached
        /// here.
        /// </summary>
        private readonly IApplicationState _state;

        public AddressClientApi(
            IAlviVelHttpClient httpClient,
            IStored<ITokenAuthCredentials> storedAuthCredentials,
            ISerialisation serialiser,
            ICultureAccessor cultureAccessor,
            ILogger logger,
            IApplicationState state)
            : base(httpClient, storedAuthCredentials, serialiser, logger)
        {
            _cultureAccessor = cultureAccessor;
            _state = state;
        }
        
        /// <summary>
        /// Returns the deserialised country list, or the error of the last failed attempt once the
        /// retries run out.
        /// </summary>
        public async Task<Result<Countries>> GetListOfCountries()
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<Countries>.Failure(ApiErrors.UserNotAuthorised);

            // Reads the stored credentials, relying on the HasStoredValue check above for a stored
            // value to exist.
            var credentials = (await _storedAuthCredentials.Get()).Data.Value;
            var uri = new Uri(RestHandlerEndpoints.GetCountries(_cultureAccessor.GetCurrentCulture().Name), UriKind.Relative);
            var resource = Resource.ForHttpAuthCredentials(uri, credentials);

            // Retries only on a failed HttpResult, up to 10 further times with no delay, so at
            // most 11 requests are sent; an exception thrown by Get is not handled by this policy
            // and reaches the caller.
            AsyncRetryPolicy<HttpResult> policy = Policy
                .HandleResult<HttpResult>(hr => hr.Failed)
                .RetryAsync(10);

            var result = await policy.ExecuteAsync(
                async () => await _httpClient.Get(resource));

            if (result.Succeeded)
            {
                // Reached only after an attempt succeeded; the body is deserialised straight into
                // Countries.
                var stringContent = result.ContentAsString();
                var countries = _serialiser.Deserialise<Countries>(stringContent);
                
                return Result.Success(countries);
            }

            return Result<Countries>.Failure(result.Error.Value);
        }

        public async Task<Result<Country>> GetCountryByAlpha2Code(string alpha2Code)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<Country>.Failure(ApiErrors.UserNotAuthorised);

            // The culture name goes along with the code as in GetListOfCountries, but this request
            // is sent once, with no retry policy.
            var result = await PerformGet(RestHandlerEndpoints.GetCountryByAlpha2Code(alpha2Code, _cultureAccessor.GetCurrentCulture().Name));

            return ExtractResponse<Country>(result);
        }

        public async Task<Result<bool>> ValidatePostalCode(string postalCode)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<bool>.Failure(ApiErrors.UserNotAuthorised);

            var result = await PerformGet(RestHandlerEndpoints.ValidatePostalCode(postalCode));

            return ExtractResponse<bool>(result);
        }

        public async Task<Result<Maybe<Addresses>>> GetAddresses(string postalCode)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<Maybe<Addresses>>.Failure(ApiErrors.UserNotAuthorised);

            var result = await PerformGet(RestHandlerEndpoints.GetAddresses(postalCode));

            // The Maybe wrapper leaves room for a successful reply that carries no addresses.
            return ExtractResponse<Maybe<Addresses>>(result);
        }

        public async Task<Result<Common.Legacy.DTO.Address>> GetAddressById(Guid addressId)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<Common.Legacy.DTO.Address>.Failure(ApiErrors.UserNotAuthorised);

            // Address endpoints are built from the current user id plus the requested address id.
            var result = await PerformGet(RestHandlerEndpoints.GetAddress(_state.UserId, addressId));

            return ExtractResponse<Common.Legacy.DTO.Address>(result);
        }

        public async Task<Result<Common.Legacy.DTO.Address>> CreateAddress(Common.Legacy.DTO.Address address)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<Common.Legacy.DTO.Address>.Failure(ApiErrors.UserNotAuthorised);

            // The whole address object is sent as the request body to the current user's create
            // endpoint.
            var result = await PerformPost(RestHandlerEndpoints.CreateAddress(_state.UserId), address);

            return ExtractResponse<Common.Legacy.DTO.Address>(result);
        }

        public async Task<Result<Common.Legacy.DTO.Address>> UpdateAddress(Common.Legacy.DTO.Address address)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<Common.Legacy.DTO.Address>.Failure(ApiErrors.UserNotAuthorised);

            // The update endpoint takes only the user id; no address id is passed to it apart from
            // what the body carries.
            var result = await PerformPut(RestHandlerEndpoints.UpdateAddress(_state.UserId), address);

            return ExtractResponse<Common.Legacy.DTO.Address>(result);
        }
    }
}
