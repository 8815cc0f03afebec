// Stand-in for the AlviVel handler service's subscription plans: store purchases verified from what the app sends
// (the store's order id and token, the product, the payer's dogs), the plans they pay for and the memberships of the
// dogs on them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AlviVel.Common.Time;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace AlviVel.Server
{
    public static class SubscriptionPlans
    {
        /// <summary>
        /// A Google Play order id without its "GPA." prefix (the app keeps the part after the '.'), with the
        /// "..n" suffix of a renewal allowed.
        /// </summary>
        private static readonly Regex PlayOrderId = new Regex(@"^\d{4}-\d{4}-\d{4}-\d{5}(\.\.\d+)?$");

        private class Plan
        {
            public Guid Id;
            public Guid PayerId;
            public (Guid Id, string ProductId, int Dogs) Product;
            public string PurchaseToken;
            public string TransactionId;
            public JToken Platform;
            public DateTime StartedAt;
            public bool Ended;
            public readonly List<(Guid DogId, DateTime AddedAt)> Dogs = new List<(Guid, DateTime)>();
        }

        private static readonly List<Plan> Plans = new List<Plan>();

        /// <summary>
        /// MakePurchase: a new purchase (or, with an old product id, the change of the payer's plan to another
        /// product) is checked and its plan made; the dogs given join it. Answers the transaction id.
        /// </summary>
        public static IResult MakePurchase(Account caller, JObject verification)
        {
            var userId = caller.UserId.Value;
            var token = verification.Value<string>("PurchaseToken");
            var transactionId = verification.Value<string>("TransactionId") ?? "";
            var oldProductId = verification.Value<string>("OldProductId");
            var dogIds = (verification["DogIds"] as JArray ?? new JArray()).Select(d => Guid.TryParse((string)d, out var id) ? id : Guid.Empty).Distinct().ToList();
            if (string.IsNullOrEmpty(token)) return Json.Error(400, "A purchase token is required");
            if (!TryProduct(verification.Value<string>("ProductId"), out var product)) return Json.Error(400, "Unknown product");
            if (!PlayOrderId.IsMatch(transactionId)) return Json.Error(400, "The order id is not one the store issues");

            var used = Plans.FirstOrDefault(p => p.PurchaseToken == token || p.TransactionId == transactionId);
            if (used != null)
                return used.PayerId == userId && used.PurchaseToken == token && used.Product.ProductId == product.ProductId && !used.Ended
                    ? Verified(used)
                    : Json.Error(400, "The purchase has already been used");

            var replaced = IsChange(oldProductId, product.ProductId)
                ? Plans.FirstOrDefault(p => !p.Ended && p.PayerId == userId && p.Product.ProductId == oldProductId)
                : null;
            if (IsChange(oldProductId, product.ProductId) && replaced == null) return Json.Error(400, "There is no subscription to change");
            var carried = replaced?.Dogs.Select(d => d.DogId).ToList() ?? new List<Guid>();
            var joining = dogIds.Where(d => !carried.Contains(d)).ToList();
            if (joining.Any(d => !Db.DogOwners.TryGetValue(d, out var owners) || !owners.Contains(userId))) return Json.Error(400, "A dog is not the payer's");
            if (joining.Any(Db.HasMembership)) return Json.Error(400, "A dog is already a member");
            if (carried.Count + joining.Count > product.Dogs) return Json.Error(400, $"The product is for {product.Dogs} dog(s)");

            var plan = new Plan
            {
                Id = Guid.NewGuid(), PayerId = userId, Product = product, PurchaseToken = token, TransactionId = transactionId,
                Platform = verification["Platform"], StartedAt = Settings.UtcNow
            };
            if (replaced != null)
            {
                replaced.Ended = true;
                plan.Dogs.AddRange(replaced.Dogs);
                foreach (var dog in replaced.Dogs)
                    Join(plan, dog.DogId, Db.Memberships[dog.DogId].StartedAt);
            }

            foreach (var dogId in joining)
            {
                plan.Dogs.Add((dogId, Settings.UtcNow));
                Join(plan, dogId, Settings.UtcNow);
            }

            Plans.Add(plan);
            return Verified(plan);
        }

        /// <summary>
        /// RestoreActivePurchase and CheckAppPurchaseValidity: the token and product of a plan still running answer
        /// its transaction id; anything else is a 400 (expired or unknown to the store).
        /// </summary>
        public static IResult Check(JObject verification)
        {
            var token = verification.Value<string>("PurchaseToken");
            if (string.IsNullOrEmpty(token)) return Json.Error(400, "A purchase token is required");
            var plan = Plans.FirstOrDefault(p => !p.Ended && p.PurchaseToken == token && p.Product.ProductId == verification.Value<string>("ProductId"));
            return plan == null ? Json.Error(400, "The store has no running subscription with that token") : Verified(plan);
        }

        public static IResult ByTransaction(string transactionId)
        {
            var plan = Plans.FirstOrDefault(p => !p.Ended && p.TransactionId == transactionId);
            return plan == null ? Json.Error(404, "No subscription plan has that transaction") : Json.Ok(Dto(plan));
        }

        /// <summary>The payer puts one of their dogs without membership into a free place on the plan.</summary>
        public static IResult AddDog(Account caller, Guid planId, Guid dogId)
        {
            var plan = Plans.FirstOrDefault(p => !p.Ended && p.Id == planId && p.PayerId == caller.UserId);
            if (plan == null) return Json.Error(404, "Unknown subscription plan");
            if (!Db.DogOwners.TryGetValue(dogId, out var owners) || !owners.Contains(plan.PayerId)) return Json.Error(400, "The dog is not the payer's");
            if (Db.HasMembership(dogId)) return Json.Error(400, "The dog is already a member");
            if (plan.Dogs.Count >= plan.Product.Dogs) return Json.Error(400, "The plan is full");
            plan.Dogs.Add((dogId, Settings.UtcNow));
            Join(plan, dogId, Settings.UtcNow);
            return Json.Ok(Dto(plan));
        }

        /// <summary>The payer takes a dog off its plan; its membership ends.</summary>
        public static IResult RemoveDog(Account caller, Guid dogId)
        {
            var plan = Plans.FirstOrDefault(p => !p.Ended && p.PayerId == caller.UserId && p.Dogs.Any(d => d.DogId == dogId));
            if (plan == null) return Json.Error(404, "The dog is on no subscription plan");
            plan.Dogs.RemoveAll(d => d.DogId == dogId);
            Leave(dogId);
            return Json.Ok(Dto(plan));
        }

        public static IResult ReplaceDog(Account caller, Guid planId, Guid add, Guid remove)
        {
            var plan = Plans.FirstOrDefault(p => !p.Ended && p.Id == planId && p.PayerId == caller.UserId && p.Dogs.Any(d => d.DogId == remove));
            if (plan == null) return Json.Error(404, "Unknown subscription plan");
            if (!Db.DogOwners.TryGetValue(add, out var owners) || !owners.Contains(plan.PayerId)) return Json.Error(400, "The dog is not the payer's");
            if (Db.HasMembership(add)) return Json.Error(400, "The dog is already a member");
            plan.Dogs.RemoveAll(d => d.DogId == remove);
            Leave(remove);
            plan.Dogs.Add((add, Settings.UtcNow));
            Join(plan, add, Settings.UtcNow);
            return Json.Ok(Dto(plan));
        }

        private static bool IsChange(string oldProductId, string productId) => !string.IsNullOrEmpty(oldProductId) && oldProductId != productId;

        private static bool TryProduct(string productId, out (Guid Id, string ProductId, int Dogs) product)
        {
            product = HandlerRoutes.Products.FirstOrDefault(p => p.ProductId == productId);
            return product.ProductId != null;
        }

        private static IResult Verified(Plan plan) => Json.Ok(new { plan.TransactionId });

        private static void Join(Plan plan, Guid dogId, DateTime startedAt)
        {
            Db.Memberships[dogId] = new MembershipEntry
            {
                Id = Guid.NewGuid(), DogId = dogId, UserId = plan.PayerId, Origin = "App", TransactionId = plan.TransactionId, StartedAt = startedAt
            };
            Db.TouchDog(dogId);
        }

        private static void Leave(Guid dogId)
        {
            if (Db.Memberships.TryGetValue(dogId, out var membership))
                membership.EndsAt = Settings.UtcNow;
            Db.TouchDog(dogId);
        }

        /// <summary>The plan as SubscriptionPlanDto; its expiration date is the next monthly renewal.</summary>
        private static JObject Dto(Plan plan)
        {
            var renewal = plan.StartedAt;
            while (renewal <= Settings.UtcNow)
                renewal = renewal.AddMonths(1);
            return new JObject
            {
                ["Id"] = plan.Id,
                ["PayerId"] = plan.PayerId,
                ["ExpirationDate"] = JToken.FromObject(renewal.Date.ToDate()),
                ["Product"] = new JObject { ["Id"] = plan.Product.Id, ["ProductId"] = plan.Product.ProductId, ["NumberOfDogs"] = plan.Product.Dogs },
                ["PayerEmail"] = Db.Users.TryGetValue(plan.PayerId, out var payer) ? payer.Email : "",
                ["DogsInSubscriptionPlan"] = new JArray(plan.Dogs.Select(d => new JObject { ["DogId"] = d.DogId, ["CreatedAt"] = JToken.FromObject(d.AddedAt.ToUtcTime()) })),
                ["Platform"] = plan.Platform,
                ["OrderReference"] = "GPA." + plan.TransactionId
            };
        }
    }
}
