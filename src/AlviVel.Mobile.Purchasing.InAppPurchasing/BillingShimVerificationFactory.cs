/*
 * Hands out the three verifiers that BillingShim passes to the billing plugin: one for new
 * purchases, one for upgrades and one for checking active purchases. Each verifier is built on
 * first use by a Lazy and then reused for the factory's lifetime, so all callers share one
 * instance of each type. The purchase and upgrade getters write per-call data onto that shared
 * instance before returning it, so that data must be set right before the store call that will use
 * it.
 */
using System;
using System.Collections.Generic;
using Plugin.InAppBilling;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Mobile.Connections.API.InAppPurchase;
using AlviVel.Mobile.Purchasing.InAppPurchase.Verifiers;
using AlviVel.Mobile.State;

namespace AlviVel.Mobile.Purchasing.InAppPurchase
{
    public class BillingShimVerificationFactory : IBillingShimVerificationFactory
    {
        private readonly ISubscriptionPlanApi _subscriptionPlanApi;
        private readonly DeviceVersion _deviceVersion;
        private readonly IDeserialise _deserialiser;
        private readonly ILogger _logger;
        private readonly IApplicationState _applicationState;

        /// <summary>
        /// Lazy creation keeps a verifier unbuilt until its getter is first called, then returns
        /// the same instance every time.
        /// </summary>
        private readonly Lazy<MakePurchaseVerifier> _lazyMakePurchaseVerifier;
        private readonly Lazy<UpgradePurchaseVerifier> _lazyUpgradePurchaseVerifier;
        private readonly Lazy<ActivePurchaseVerifier> _lazyActivePurchaseVerifier;

        /// <summary>
        /// The ISerialisation argument is stored in an IDeserialise field, so ISerialisation
        /// converts to IDeserialise.
        /// </summary>
        public BillingShimVerificationFactory(ISubscriptionPlanApi subscriptionPlanApi, DeviceVersion deviceVersion,
            ISerialisation deserialiser, ILogger logger, IApplicationState applicationState)
        {
            _subscriptionPlanApi = subscriptionPlanApi;
            _deviceVersion = deviceVersion;
            _deserialiser = deserialiser;
            _logger = logger;
            _applicationState = applicationState;

            _lazyMakePurchaseVerifier = new Lazy<MakePurchaseVerifier>(() => new MakePurchaseVerifier(_deviceVersion,
                _subscriptionPlanApi, _applicationState, _deserialiser, _logger));
            
            
            _lazyActivePurchaseVerifier = new Lazy<ActivePurchaseVerifier>(() => new ActivePurchaseVerifier(_subscriptionPlanApi,
                _deviceVersion, _deserialiser, _logger, _applicationState));
            
            
            _lazyUpgradePurchaseVerifier = new Lazy<UpgradePurchaseVerifier>(() => new UpgradePurchaseVerifier(_deviceVersion, _deserialiser,
                _logger, _subscriptionPlanApi, _applicationState));
        }



        /// <summary>
        /// Overwrites DogIds on the single shared verifier; a later call replaces the list an
        /// earlier purchase would have used.
        /// </summary>
        public IInAppBillingVerifyPurchase GetVerifierForPurchasing(List<Guid> dogIds)
        {
            _lazyMakePurchaseVerifier.Value.DogIds = dogIds;
            return _lazyMakePurchaseVerifier.Value;
        }

        /// <summary>
        /// Same pattern as GetVerifierForPurchasing: the old product id is stored on the shared
        /// upgrade verifier.
        /// </summary>
        public IInAppBillingVerifyPurchase GetVerifierForUpgrading(string oldProductId)
        {
            _lazyUpgradePurchaseVerifier.Value.OldProductId = oldProductId;
            return _lazyUpgradePurchaseVerifier.Value;
        }

        /// <summary>
        /// Needs no per-call data, so the shared instance is returned as is.
        /// </summary>
        public IInAppBillingVerifyPurchase GetVerifierForCheckingActive()
        {
            return _lazyActivePurchaseVerifier.Value;
        }
    }
}
