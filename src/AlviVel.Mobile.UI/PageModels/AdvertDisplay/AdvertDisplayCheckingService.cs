/*
 * Decides whether an advert should be shown. No advert is shown when there are no dogs, when the
 * region restriction denies access, or when the device has an active purchase. Only when all three
 * pass are dog memberships fetched, and the advert is shown only if that call succeeded and
 * returned an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Identification;
using AlviVel.Common.Life;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using AlviVel.Mobile.ContentRestriction.Location;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Purchasing.InAppPurchase;
using AlviVel.Sdk.Parts;

namespace AlviVel.Mobile.UI.PageModels.AdvertDisplay
{
    public class AdvertDisplayCheckingService : IAdvertDisplayCheckingService
    {

        private readonly ISubscriptionPurchaser _subscriptionPurchaser;
        private readonly IMembershipSdkPart _membershipSdkPart;
        private readonly IRegionRestrictionService _regionRestrictionService;
        private readonly IDogFacade _dogFacade;

        public AdvertDisplayCheckingService(ISubscriptionPurchaser subscriptionPurchaser, IMembershipSdkPart membershipSdkPart, IRegionRestrictionService regionRestrictionService, IDogFacade dogFacade)
        {
            _dogFacade = dogFacade;
            _subscriptionPurchaser = subscriptionPurchaser;
            _membershipSdkPart = membershipSdkPart;
            _regionRestrictionService = regionRestrictionService;
        }

        public async Task<bool> AdvertShouldBeShown()
        {
            List<Dog> dogs = await _dogFacade.Get();

            var advertNotNeeded = !dogs.Any() || !_regionRestrictionService.AllowsAccess();

            // The purchase check runs only when the cheaper checks have not already ruled the
            // advert out.
            if (!advertNotNeeded)
                advertNotNeeded = await _subscriptionPurchaser.DeviceHasActivePurchase();

            if (advertNotNeeded)
                return false;

            Result<List<DogMembership>> dogsWithoutMembershipResult = await _membershipSdkPart.GetDogMemberships();

            // A failed membership lookup means no advert, and so does any membership at all.
            // Example: two dogs, region allowed, no purchase, lookup succeeds with an empty list,
            // so this returns true.
            return !dogsWithoutMembershipResult.Failed && !dogsWithoutMembershipResult.Data.Value.Any();
        }
    }
}
