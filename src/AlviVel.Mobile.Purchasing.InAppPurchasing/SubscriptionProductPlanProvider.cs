/*
 * Fetches the subscription plans from the server API, returning the data on success and logging
 * the error and returning Nothing on failure.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Support.Life;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.InAppPurchase;

namespace AlviVel.Mobile.Purchasing.InAppPurchase
{
    public class SubscriptionProductPlanProvider : ISubscriptionProductPlanProvider
    {
        private readonly ISubscriptionPlanApi _productApi;
        private readonly ILogger _logger;

        public SubscriptionProductPlanProvider(ISubscriptionPlanApi productApi, ILogger logger)
        {
            _productApi = productApi;
            _logger = logger;
        }

        public async Task<Maybe<List<SubscriptionPlanProduct>>> GetAllProductPlansFromServer()
        {
            var result = await _productApi.GetProducts();

            if (result.Succeeded)
            {
                return result.Data;
            }

            // Failure is only logged; callers see Nothing and cannot read the error.
            _logger.Log(LogLevel.Error, this, "Could not get SubscriptionPlanProducts from server: ", result.Error);

            return Maybe<List<SubscriptionPlanProduct>>.Nothing;
        }
    }
}
