/*
 * Coordinates subscription purchases for the app. Buying and changing go to BillingShim and are
 * always followed by NotifyOfPurchase, whatever the result. Active-purchase checks read the
 * purchase cached in application state, which the verifiers write during store calls, and
 * revalidate it with the server when the device is online. Restoring picks the newest purchase
 * that the store reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.InAppPurchase;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models.Purchasing;
using AlviVel.Mobile.State;
using AlviVel.Sdk.Parts;

namespace AlviVel.Mobile.Purchasing.InAppPurchase
{
    public class SubscriptionPurchaser : ISubscriptionPurchaser
    {
        private readonly IBillingShim _billingShim;
        private readonly IApplicationState _applicationState;
        private readonly ISubscriptionPlanApi _subscriptionPlanApi;
        private readonly DeviceVersion _deviceVersion;

        public SubscriptionPurchaser(IBillingShim billingShim, IApplicationState applicationState, ISubscriptionPlanApi subscriptionPlanApi, DeviceVersion deviceVersion, IConnectivity connectivity, IMembershipSdkPart membershipSdkPart, IMessenger messenger)
        {
            _billingShim = billingShim;
            _applicationState = applicationState;
            _subscriptionPlanApi = subscriptionPlanApi;
            _deviceVersion = deviceVersion;
            _connectivity = connectivity;
            _membershipSdkPart = membershipSdkPart;
            _messenger = messenger;
        }

        /// <summary>
        /// True when a cached purchase exists and, if online, the server did not mark it invalid.
        /// </summary>
        public async Task<bool> DeviceHasActivePurchase()
        {
            var activePurchase = await GetActivePurchase();

            return activePurchase.IsSomething();
        }

        /// <summary>
        /// Membership is invalidated and the message sent even when the purchase failed or was
        /// cancelled.
        /// </summary>
        public async Task<PurchaseResult> Purchase(string productId, List<Guid> dogIds)
        {
            var purchaseResult = await _billingShim.Purchase(productId, dogIds);
            await NotifyOfPurchase();

            return purchaseResult;
        }

        public async Task<PurchaseResult> ChangePurchase(string oldProductId, string newProductId, string originalPurchaseToken)
        {
            var purchaseResult = await _billingShim.UpgradePurchasedSubscription(oldProductId, newProductId, originalPurchaseToken);

            await NotifyOfPurchase();

            return purchaseResult;
        }

        /// <summary>
        /// Sorts by TransactionDateUtc and takes the newest; no purchases gives Nothing. The
        /// verifier run during GetPurchased may also update LastRestoredPurchase as a side effect.
        /// </summary>
        public async Task<Maybe<Purchase>> RestorePurchase()
        {
            var purchased = await _billingShim.GetPurchased();

            var latestRestoredPurchase = purchased
                .OrderBy(x => x.TransactionDateUtc)
                .LastMaybe();

            return latestRestoredPurchase;
        }

        /// <summary>
        /// Offline, the cached purchase is returned without a server check; online, it may be
        /// cleared first.
        /// </summary>
        public async Task<Maybe<Purchase>> GetActivePurchase()
        {
            if (_applicationState.LastRestoredPurchase.HasValue && _connectivity.IsConnected)
            {
                await HandleValidityOfLocallyStoredPurchase(_applicationState.LastRestoredPurchase.Value);
            }

            return _applicationState.LastRestoredPurchase;
        }

        private readonly IConnectivity _connectivity;
        private readonly IMembershipSdkPart _membershipSdkPart;
        private readonly IMessenger _messenger;

        /// <summary>
        /// Invalidation is awaited before the message is sent, so listeners see refreshed
        /// membership.
        /// </summary>
        public async Task NotifyOfPurchase()
        {
            await _membershipSdkPart.Invalidate();
            
            _messenger.Send(new PurchaseCompleteMessage(), null);
        }

        /// <summary>
        /// Clears the cache only when the server says invalid; a valid answer leaves the cached
        /// purchase unchanged.
        /// </summary>
        private async Task HandleValidityOfLocallyStoredPurchase(Purchase lastRestoredPurchase)
        {
            var purchaseIsInvalid = await _subscriptionPlanApi.PurchaseIsInvalid(lastRestoredPurchase.ReceiptToken, lastRestoredPurchase.ProductId, _deviceVersion.Platform);

            if (purchaseIsInvalid)
            {
                _applicationState.LastRestoredPurchase = Maybe<Purchase>.Nothing;
            }
        }
    }
}
