/*
 * Supplies Plugin.InAppBilling purchase verifiers for three uses: checking active purchases,
 * purchasing for a list of Guids, or upgrading from an old product id.
 */
using System;
using System.Collections.Generic;
using Plugin.InAppBilling;

namespace AlviVel.Mobile.Purchasing.InAppPurchase
{
    public interface IBillingShimVerificationFactory
    {
        IInAppBillingVerifyPurchase GetVerifierForCheckingActive();
        IInAppBillingVerifyPurchase GetVerifierForPurchasing(List<Guid> dogIds);
        IInAppBillingVerifyPurchase GetVerifierForUpgrading(string oldProductId);
    }
}
