/*
 * Builds the route strings that client services wrap in relative URIs when calling the server.
 * Routes that take arguments are methods that concatenate or interpolate their values into the
 * path or the query string. Fixed routes are static string fields. The nested Food class groups
 * the recipe routes, each ending in a locale query parameter. Guids appear in their default
 * hyphenated form, and string arguments are inserted exactly as given.
 */
namespace AlviVel.Common.Client.Service
{
	public static class RestHandlerEndpoints
	{
		/// <summary>
		/// Size goes in the query string, so ("Dog", "7", "small") gives
		/// "Category/Dog/Image/7?size=small".
		/// </summary>
		public static string GetImage(string category, string id, string size) { return "Category/" + category + "/Image/" + id + "?size=" + size; }

		public static string PushNotificationRegister(string installationId) { return "Register/" + installationId; }
		public static string PushNotificationDeregister(string installationId) { return "Deregister/" + installationId; }


		/// <summary>
		/// Like GetImage and the push-notification routes, these have no leading slash, and
		/// RemoteMessageApi uses them as relative URIs exactly as returned.
		/// </summary>
		public static string GetRemoteMessageChangesSince(string userId, string lastRemoteMessageId) { return "RemoteMessage/User/" + userId + "/GetChangesSince/" + lastRemoteMessageId; }
        public static string GetRemoteMessageLast(string userId) { return "RemoteMessage/User/" + userId + "/GetLast"; }

        public static string PostDataTransferWrapper = "/Data";
        public static string Version = "/Version";
        public static string AppUpgradeCheck = "/AppUpgradeCheck";

        public static string SubscriptionPlanProducts = "/SubscriptionPlan/Products";
        public static string SubscriptionPlanGetByTransactionId(string transactionId) { return "/SubscriptionPlan/Transaction/" + transactionId; }
        public static string SubscriptionPlanGetById(System.Guid subscriptionPlanId) { return $"/SubscriptionPlan/{subscriptionPlanId}"; }

        public static string SubscriptionPlanMakePurchase = "/SubscriptionPlan/MakePurchase";
        public static string SubscriptionPlanVerifyActivePurchase = "/SubscriptionPlan/VerifyActivePurchase";
        public static string SubscriptionPlanRestoreActivePurchase = "/SubscriptionPlan/RestoreActivePurchase";
        public static string SubscriptionPlanCheckAppPurchaseValidity = "/SubscriptionPlan/CheckAppPurchaseValidity";
        public static string SubscriptionPlanAddDog(System.Guid subscriptionPlanId, System.Guid dogId) { return $"/SubscriptionPlan/{subscriptionPlanId}/Dog/{dogId}"; }
        /// <summary>
        /// Takes no plan id, so the dog id alone identifies what is removed, unlike AddDog, which
        /// nests the dog under a plan.
        /// </summary>
        public static string SubscriptionPlanRemoveDog(System.Guid dogId) { return $"/SubscriptionPlan/Dog/{dogId}"; }
        /// <summary>
        /// The ids are positional, with the dog to add before the dog to remove, so plan P, add A
        /// and remove R give "/SubscriptionPlan/P/Dog/A/R".
        /// </summary>
        public static string SubscriptionPlanReplaceDog(System.Guid subscriptionPlanId, System.Guid dogIdToAdd, System.Guid dogIdToRemove) { return $"/SubscriptionPlan/{subscriptionPlanId}/Dog/{dogIdToAdd}/{dogIdToRemove}"; }

        public static string GetMembershipInfoForDogsOfUser(System.Guid userId) { return $"/Membership/User/{userId}"; }

        public static string GetMembershipInfoForDog(System.Guid dogId)
        {
            return $"/Membership/Dog/{dogId}";
        }
        
        public static string UpdateDeviceSettings(System.Guid userId)
        {
            return $"/users/{userId}/DeviceSettings";
        }
        
        

        public static string SendAccountClosureEmail(System.Guid userId)
        {
            return $"/users/{userId}/SendAccountClosureEmail";
        }

        public static class Food
        {
            public static string GetFoodRecipes(System.Guid userId, System.Guid foodRangeId, string locale) { return $"/User/{userId}/FoodRange/{foodRangeId}/FoodRecipes?locale={locale}"; }
            public static string GetFoodRecommendationForDog(System.Guid userId, System.Guid foodRangeId, System.Guid dogId, string locale) { return $"/User/{userId}/FoodRange/{foodRangeId}/FoodRecipe/Dog/{dogId}?locale={locale}"; }
			public static string SetFoodRecipeForDog(System.Guid userId, System.Guid foodRecipeId, System.Guid dogId, string locale) { return $"/User/{userId}/FoodRecipe/{foodRecipeId}/Dog/{dogId}?locale={locale}"; }
			/// <summary>
			/// Differs from SetFoodRecipeForDog only by dropping the recipe segment, leaving
			/// /User/{userId}/FoodRecipe/Dog/{dogId} plus the locale query.
			/// </summary>
			public static string DeleteSelectedFoodRecipe(System.Guid userId, System.Guid dogId, string locale) { return $"/User/{userId}/FoodRecipe/Dog/{dogId}?locale={locale}"; }
        }

        /// <summary>
        /// The postal-code routes carry the code as a path segment, whereas the country routes pass
        /// the locale in a query string and put alpha2Code in the path.
        /// </summary>
        public static string ValidatePostalCode(string postalCode) { return "/Addresses/ValidatePostalCode/" + postalCode; }

        public static string GetCountries(string locale) { return "/addresses/GetCountries?locale=" + locale; }
        public static string GetCountryByAlpha2Code(string alpha2Code, string locale) { return "/Country/" + alpha2Code + "?locale=" + locale; }


        public static string GetAddresses(string postalCode) { return "/addresses/GetAddresses/" + postalCode; }

        public static string GetAddress(System.Guid userId, System.Guid addressId) { return $"/users/{userId}/addresses/Address/{addressId}"; }
        /// <summary>
        /// CreateAddress and UpdateAddress return the identical "/users/{userId}/addresses/" path,
        /// so nothing in the route tells them apart, while GetAddress adds "Address/{addressId}".
        /// </summary>
        public static string CreateAddress(System.Guid userId) { return $"/users/{userId}/addresses/"; }
        public static string UpdateAddress(System.Guid userId) { return $"/users/{userId}/addresses/"; }
    }
}
