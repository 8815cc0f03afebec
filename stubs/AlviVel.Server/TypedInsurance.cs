// Stand-in for the AlviVel insurance service: status, quotes priced from the dog's details, policy sale, rating factors.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AlviVel.Common.DataTransferObjects;
using AlviVel.Common.Time;
using AlviVel.InsuranceService.DataTransfer.Dtos.Enums;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Maybe;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using LegacyDog = AlviVel.Common.Legacy.DTO.Dog;
using Dtos = AlviVel.InsuranceService.DataTransfer.Dtos;

namespace AlviVel.Server
{
    public static class TypedInsurance
    {
        private const int MinimumAgeWeeks = 8;
        private const int MaximumEntryAgeYears = 9;
        private const int QuoteValidDays = 30;
        private static readonly CultureInfo Money = CultureInfo.GetCultureInfo("en-GB");
        private static readonly Uri Wording = new Uri("https://insurer.alvivel.example/policy-wording.pdf");
        private static readonly Uri ProductInformation = new Uri("https://insurer.alvivel.example/ipid.pdf");

        private class StoredQuote
        {
            public string QuoteId;
            public Guid DogId;
            public Guid UserId;
            public ProductType ProductType;
            public DateTime StartDate;
            public DateTime CreatedAt;
        }

        private class StoredPolicy
        {
            public string PolicyNumber;
            public Guid DogId;
            public Guid HolderUserId;
            public ProductType ProductType;
            public DateTime StartDate;
            public DateTime EndDate;
        }

        private static readonly List<StoredQuote> Quotes = new List<StoredQuote>();
        private static readonly List<StoredPolicy> Policies = new List<StoredPolicy>();
        private static readonly Dictionary<Guid, DateTime> Declarations = new Dictionary<Guid, DateTime>();

        private const string PartnerDisclaimer = "Insurance is arranged by the partner named above and underwritten by its insurer.";

        private static Dtos.PartnerInfo Partner =>
            new Dtos.PartnerInfo(HandlerRoutes.PartnerLogos.First().Value.Name, HandlerRoutes.PartnerLogos.First().Key.ToString("D"), PartnerDisclaimer);

        private static PartnerInfo QuotePartner =>
            new PartnerInfo(HandlerRoutes.PartnerLogos.First().Value.Name, HandlerRoutes.PartnerLogos.First().Key.ToString("D"), PartnerDisclaimer, "Europe/London");

        public static void Map(RouteGroupBuilder routes)
        {
            routes.MapGet("/api/user/{u:guid}/dog/{d:guid}/status", (HttpContext ctx, Guid u, Guid d, string appVersion) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                lock (Db.Sync) return Json.Ok(new DogInsuranceStatus(d, Status(u, dog, appVersion)));
            });

            routes.MapGet("/api/user/{u:guid}/dog/{d:guid}/quote", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    var start = Settings.UtcNow.Date.AddDays(1);
                    var refusal = Refusal(dog, start);
                    if (refusal != null) return Json.Ok(new DogQuoteResponse(d, refusal));
                    var premium = NewQuote(u, dog, ProductType.Premium, start);
                    var standard = NewQuote(u, dog, ProductType.Standard, start);
                    return Json.Ok(new DogQuoteResponse(d, new SuccessfulQuotePackage(Model(), new QuotePackage(premium, standard))));
                }
            });

            routes.MapPost("/api/user/{u:guid}/dog/{d:guid}/auditPreQuote", async (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out _);
                if (denied != null) return denied;
                var declaration = await Json.Read<PreQuoteDeclaration>(ctx.Request);
                if (declaration?.AgreedAt == null || declaration.AgreedAt.IsUndefined) return Json.Ok(false);
                lock (Db.Sync) Declarations[d] = declaration.AgreedAt.ToDateTime();
                return Json.Ok(true);
            });

            routes.MapPost("/api/user/{u:guid}/dog/{d:guid}/quote/quoteRequest", async (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                var request = await Json.Read<QuoteRequest>(ctx.Request);
                if (request?.ProductType == null || request.StartDate == null || request.StartDate.IsUndefined) return Json.Error(400, "A product and start date are required");
                var start = request.StartDate.ToDateTime().Date;
                lock (Db.Sync)
                {
                    if (start <= Settings.UtcNow.Date || start > Settings.UtcNow.Date.AddDays(QuoteValidDays))
                        return Json.Ok(new DogQuoteResponse(d, new UnableToQuote()));
                    var refusal = Refusal(dog, start);
                    if (refusal != null) return Json.Ok(new DogQuoteResponse(d, refusal));
                    var product = request.ProductType.Value == ProductType.Premium.Value ? ProductType.Premium : ProductType.Standard;
                    return Json.Ok(new DogQuoteResponse(d, new SuccessfulQuote(Model(), NewQuote(u, dog, product, start))));
                }
            });

            routes.MapPost("/api/user/{u:guid}/dog/{d:guid}/policy", async (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                var purchase = await Json.Read<PolicyPurchaseRequest>(ctx.Request);
                lock (Db.Sync) return Json.Ok(new DogPolicySaleResponse(d, Sell(u, dog, purchase)));
            });

            routes.MapDelete("/api/user/{u:guid}/dog/{d:guid}/policy/{policyNumber}", (HttpContext ctx, Guid u, Guid d, string policyNumber) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out _);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    var policy = Policies.FirstOrDefault(p => p.DogId == d && p.PolicyNumber == policyNumber);
                    // Only an ended policy can be dismissed.
                    if (policy == null || policy.EndDate > Settings.UtcNow) return Json.Ok(false);
                    Policies.Remove(policy);
                    return Json.Ok(true);
                }
            });

            routes.MapGet("/api/user/{u:guid}/ratingFactors", (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                lock (Db.Sync) return Json.Ok(Policies.Any(p => p.HolderUserId == u && p.EndDate > Settings.UtcNow));
            });
            routes.MapGet("/api/user/{u:guid}/dog/{d:guid}/ratingFactors", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out _);
                if (denied != null) return denied;
                lock (Db.Sync) return Json.Ok(Policies.Any(p => p.DogId == d && p.EndDate > Settings.UtcNow));
            });
        }

        private static InsuranceStatus Status(Guid userId, LegacyDog dog, string appVersion)
        {
            if (!string.IsNullOrEmpty(appVersion) && HandlerRoutes.UpgradeRequired(appVersion, int.MaxValue)) return new UpgradeRequired(Partner);
            var policy = Policies.Where(p => p.DogId == dog.Id).OrderBy(p => p.EndDate).LastOrDefault();
            if (policy != null)
            {
                if (policy.HolderUserId != userId)
                    return new Policy.NonPolicyHolder(Partner, policy.PolicyNumber, Db.Users.TryGetValue(policy.HolderUserId, out var holder) ? holder.Email : "");
                Maybe<string> schedule = SchedulePdf($"Policy schedule {policy.PolicyNumber}", $"Dog: {dog.Name}",
                    $"{ProductName(policy.ProductType)} cover from {policy.StartDate:d MMMM yyyy} to {policy.EndDate:d MMMM yyyy}");
                return policy.EndDate > Settings.UtcNow
                    ? new Policy.Detailed.ActivePolicy(Partner, policy.PolicyNumber, policy.ProductType, policy.EndDate.ToUtcTime(), Wording, schedule, true)
                    : new Policy.Detailed.InactivePolicy(Partner, policy.PolicyNumber, policy.ProductType, policy.EndDate.ToUtcTime(), Wording, schedule);
            }

            var age = AgeOn(dog, Settings.UtcNow.Date);
            if (age < TimeSpan.FromDays(7 * MinimumAgeWeeks))
                return new InvalidDog.TooYoung(Partner, $"{dog.Name} can be insured from {MinimumAgeWeeks} weeks old.");
            if (age.TotalDays / 365.25 >= MaximumEntryAgeYears)
                return new InvalidDog.TooOld(Partner, $"New policies are for dogs under {MaximumEntryAgeYears} years old.");

            // The quote is for where the dog lives: the postcode of its home address.
            var postcode = dog.AddressId != null && Db.Addresses.TryGetValue(dog.AddressId.Value, out var home) ? home.PostalCode : null;
            var factors = new DisplayableRatingFactors(dog.Name, Db.BreedOf(dog).Name,
                dog.BirthDate != null && dog.BirthDate.IsValid ? dog.BirthDate.ToDateTime().ToString("d MMMM yyyy", Money) : "",
                dog.IsFemale ? "Female" : "Male", string.IsNullOrEmpty(postcode) ? Maybe<string>.Nothing : postcode);
            return new NoPolicy(new List<MarketingMessage>
            {
                new MarketingMessage { Title = "Lifetime cover", Text = "Vet fees covered for as long as the policy renews.", Image = "insurance_carousel_1.png", MarketingLink = Maybe<string>.Nothing, DisplayOrder = 0 },
                new MarketingMessage { Title = "Rewards for activity", Text = "Insured dogs earn AlviVel Life points.", Image = "insurance_carousel_2.png", MarketingLink = Maybe<string>.Nothing, DisplayOrder = 1 }
            }, factors, Partner);
        }

        /// <summary>
        /// The policy schedule as the insurer sends it: a one-page PDF of its lines, base-64 encoded.
        /// </summary>
        private static string SchedulePdf(params string[] lines)
        {
            static string Escape(string line) => line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var text = "BT /F1 12 Tf 72 770 Td 16 TL " + string.Concat(lines.Select(l => $"({Escape(l)}) Tj T* ")) + "ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                $"<< /Length {Encoding.Latin1.GetByteCount(text)} >>\nstream\n{text}\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }

            var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets) pdf.Append($"{offset:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Convert.ToBase64String(Encoding.Latin1.GetBytes(pdf.ToString()));
        }

        private static RecognisedQuoteResponse Refusal(LegacyDog dog, DateTime start)
        {
            var age = AgeOn(dog, start);
            if (age.TotalDays / 365.25 >= MaximumEntryAgeYears) return new TooOldDeclinedToQuote();
            if (age < TimeSpan.FromDays(7 * MinimumAgeWeeks)) return new UnableToQuote();
            return null;
        }

        /// <summary>
        /// Monthly price from the breed's size and the dog's age at the start date; premium cover costs more and
        /// has a lower excess; dogs of eight or more pay a fifth of each claim.
        /// </summary>
        private static Quote NewQuote(Guid userId, LegacyDog dog, ProductType product, DateTime start)
        {
            var breed = Db.BreedOf(dog);
            var years = Math.Floor(AgeOn(dog, start).TotalDays / 365.25);
            var basePrice = breed.MaximumWeightKg > 30 ? 22.0 : breed.MaximumWeightKg > 15 ? 16.0 : 12.0;
            var monthly = basePrice * (1 + 0.12 * years) * (dog.Neutered ? 0.95 : 1.0);
            var premium = product.Value == ProductType.Premium.Value;
            if (premium) monthly *= 1.35;
            monthly = Math.Round(monthly, 2);
            var annual = monthly * 12;
            var tax = Math.Round(annual - annual / 1.12, 2);
            var stored = new StoredQuote
            {
                QuoteId = "Q" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant(),
                DogId = dog.Id, UserId = userId, ProductType = product, StartDate = start, CreatedAt = Settings.UtcNow
            };
            Quotes.Add(stored);
            return new Quote(start.ToDate(), stored.QuoteId, monthly.ToString("C", Money), annual.ToString("C", Money), tax.ToString("C", Money),
                (premium ? 75.0 : 99.0).ToString("C", Money), years >= 8 ? "20%" : "0%", Wording, ProductInformation, product);
        }

        private static PolicySaleResponse Sell(Guid userId, LegacyDog dog, PolicyPurchaseRequest purchase)
        {
            if (purchase == null || string.IsNullOrEmpty(purchase.QuoteId)) return new UnsuccessfulPolicySale("No quote was given.");
            var quote = Quotes.FirstOrDefault(q => q.QuoteId == purchase.QuoteId && q.DogId == dog.Id && q.UserId == userId);
            if (quote == null) return new UnsuccessfulPolicySale("The quote was not found for this dog.");
            if (quote.CreatedAt.AddDays(QuoteValidDays) < Settings.UtcNow || quote.StartDate < Settings.UtcNow.Date)
                return new UnsuccessfulPolicySale("The quote has expired; please ask for a new one.");
            if (purchase.DeclarationAgreedToAt == null || purchase.DeclarationAgreedToAt.IsUndefined)
                return new UnsuccessfulPolicySale("The declaration must be agreed to.");
            if (Policies.Any(p => p.DogId == dog.Id && p.EndDate > Settings.UtcNow)) return new UnsuccessfulPolicySale("The dog is already insured.");
            var payment = purchase.PaymentDetails;
            var sortCode = Regex.Replace(payment?.SortCode ?? "", @"[\s-]", "");
            var account = Regex.Replace(payment?.BankAccountNumber ?? "", @"\s", "");
            if (!Regex.IsMatch(sortCode, @"^\d{6}$")) return new UnsuccessfulPolicySale("The sort code must have six digits.");
            if (!Regex.IsMatch(account, @"^\d{8}$")) return new UnsuccessfulPolicySale("The account number must have eight digits.");
            if (string.IsNullOrWhiteSpace(payment.HolderName)) return new UnsuccessfulPolicySale("The account holder's name is required.");

            var policy = new StoredPolicy
            {
                PolicyNumber = "AVP" + (10000000 + Policies.Count + 1),
                DogId = dog.Id,
                HolderUserId = userId,
                ProductType = quote.ProductType,
                StartDate = quote.StartDate,
                EndDate = quote.StartDate.AddYears(1).AddDays(-1)
            };
            Policies.Add(policy);
            Quotes.RemoveAll(q => q.DogId == dog.Id);
            // Insured dogs are AlviVel Life members.
            if (!Db.HasMembership(dog.Id))
                Db.Memberships[dog.Id] = new MembershipEntry { Id = Guid.NewGuid(), DogId = dog.Id, UserId = userId, Origin = "Insurance", StartedAt = Settings.UtcNow };
            Db.TouchDog(dog.Id);
            return new SuccessfulPolicySale();
        }

        private static ProductModel Model()
        {
            var limits = new List<Dtos.ConditionLimit> { new Dtos.ConditionLimit("Per condition", "£4,000"), new Dtos.ConditionLimit("Dental accident", "£1,000") };
            var benefits = new List<Dtos.Benefit> { new Dtos.Benefit("Third party liability", "£2,000,000"), new Dtos.Benefit("Death from illness or injury", "£1,000") };
            return new ProductModel(
                new Product(ProductName(ProductType.Premium), "Our most complete cover", new List<string> { "£8,000 vet fees a year", "Lower excess", "Complementary treatment" },
                    "£8,000", limits, benefits, new List<MarketingMessage>(), "Paid monthly by direct debit."),
                new Product(ProductName(ProductType.Standard), "Essential cover", new List<string> { "£4,000 vet fees a year", "Third party liability" },
                    "£4,000", limits, benefits, new List<MarketingMessage>(), "Paid monthly by direct debit."),
                QuotePartner,
                new List<string> { "The information I have given is true and complete.", "I have read the policy wording and product information." },
                "Prices include insurance premium tax.", "Vet fees are paid up to the limit for each policy year.", "Benefits are subject to the policy terms.",
                "AlviVel Life membership is included with every policy.");
        }

        private static string ProductName(ProductType product) => product.Value == ProductType.Premium.Value ? "Premium" : "Standard";

        private static TimeSpan AgeOn(LegacyDog dog, DateTime date) =>
            dog.BirthDate != null && dog.BirthDate.IsValid ? date - dog.BirthDate.ToDateTime() : TimeSpan.Zero;
    }
}
