/*
 * Seven overlay options for the join-now bottom area; default(JoinNowBottomDisplayOverlayOption)
 * is CanPurchase, the zero value.
 */
namespace AlviVel.Mobile.UI.PageModels.Subscription
{
    public enum JoinNowBottomDisplayOverlayOption
    {
        CanPurchase,
        PurchaseWaiting,
        PurchaseMade,
        NonUnitedKingdomUserDetected,
        ConnectionIssues,
        PurchaseVerificationFailed,
        SubscriptionAlreadyPresent
    }
}
