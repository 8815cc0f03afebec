/*
 * Supplies fixed, in-memory insurance data through IInsuranceClientApi with no I/O. Every method
 * returns a successful Result built from literals and echoes back only the dog id it was given.
 * Status reports a premium policy in force. The quote package pairs a premium and a standard
 * quote, a single quote picks one of those two by the requested product type, and purchase always
 * succeeds. Every quote response embeds a ProductModel built from the two private product
 * properties, which rebuild their full content on each read. No call depends on an earlier one,
 * and nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.DataTransferObjects;
using AlviVel.Common.Time;
using AlviVel.InsuranceService.DataTransfer.Dtos;
using AlviVel.InsuranceService.DataTransfer.Dtos.Enums;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Maybe;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Mobile.Connections.API.Insurance
{
    /// <summary>
    /// Has no fields, so instances are interchangeable and each call stands alone.
    /// </summary>
    public class DummyInsuranceClientApiForTesting : IInsuranceClientApi
    {
        /// <summary>
        /// Declared async but never awaits, so the returned Task is already complete, and an
        /// exception thrown while building the value would be carried in the Task rather than
        /// thrown at the call.
        /// </summary>
        public async Task<Result<DogInsuranceStatus>> GetInsuranceStatus(Guid dogId)
        {
            // Always reports an in-force policy of the Premium product type with a fixed policy
            // number. All three Uri arguments hold the same placeholder value, so nothing can tell
            // them apart by address.
            return Result.Success(new DogInsuranceStatus(
                dogId: dogId,
                insuranceStatus: new Policy.InForce(
                    new PartnerInfo("ElraNix", "Insurance/elranix_logo.png",
                        "AlviVel Insurance is provided in partnership with ElraNix Ltd"),
                    "TESTPOLICYNUMBER",
                    ProductType.Premium,
                    new Uri("http://0.0.0.0/"),
                    new Uri("http://0.0.0.0/"),
                    new Uri("http://0.0.0.0/")
                )));
        }

        /// <summary>
        /// Returns both quotes at once: the Premium quote first (id qid1) and the Standard quote
        /// second (id qid2), matching the order of PremiumProduct then StandardProduct inside the
        /// ProductModel.
        /// </summary>
        public async Task<Result<DogQuoteResponse>> RequestQuotePackage(Guid dogId)
        {
            // This ProductModel is repeated word for word in both branches of RequestQuote, so
            // change all three together or a package and a single quote for the same dog will show
            // different content. The two declaration strings use <b> tags, while the other markup
            // strings use <span> with attributes. The quote prices and percentages are ready-made
            // display strings, so no arithmetic or formatting happens on them. The premium values
            // carry a trailing * that the standard ones lack, matching the * footnotes in the
            // markup text.
            return Result.Success(new DogQuoteResponse(
                dogId: dogId,
                new SuccessfulQuotePackage(
                    new ProductModel(PremiumProduct, StandardProduct, new PartnerInfo("ElraNix",
                        "Insurance/elranix_logo.png",
                        "AlviVel Insurance is provided in partnership with ElraNix Ltd"),
                        new List<string>
                        {
                            "My dog is <b>microchipped</b> as required by law.",
                            "My dog is <b>fully-vaccinated</b> and I will keep the vaccinations up-to-date."
                        }, "<content>* We’ll waive all your contributions to vets’ fees on any claim where your dog earned 500 or more <span command='PaymentsDisclaimerLinkTappedCommand' commandParameter='https://alvivel.example/app-insurance-pitpatpoints' decoration='underline'>AlviVel Points</span> in the preceding calendar month. <span colour='ReversedOrangeText' style='bold'>CARE</span> policies only.</content>",
                        "Our policies have a maximum yearly limit for everything we class as vets’ fees.  Within that overall amount, there are smaller limits for some things.",
                        "<content>* AlviVel <span style='bold'>LIFE</span>™ and Video Vet are subject to <span command='BenefitsDisclaimerLinkTappedCommand' commandParameter='https://alvivel.example/app-insurance-legalterms' decoration='underline'>separate terms</span>.</content>"),
                    new QuotePackage(
                        new Quote(new Date(2022, 11, 23), "qid1", "£37.45", "£448.74", "£48.08", "£90*", "5%*",
                            new Uri("http://0.0.0.0/"), new Uri("http://0.0.0.0/"),
                            ProductType.Premium),
                        new Quote(new Date(2022, 11, 23), "qid2", "£29.12", "£348.78", "£39.23", "£90", "5%",
                            new Uri("http://0.0.0.0/"), new Uri("http://0.0.0.0/"),
                            ProductType.Standard)))));
        }

        /// <summary>
        /// Always succeeds with an empty SuccessfulPolicySale for the given dog. userId and
        /// purchaseRequest are never read, so any request is accepted, even null.
        /// </summary>
        public async Task<Result<DogPolicySaleResponse>> Purchase(Guid userId, Guid dogId,
            PolicyPurchaseRequest purchaseRequest)
        {
            return Result.Success(new DogPolicySaleResponse(
                dogId,
                new SuccessfulPolicySale()));
        }

        /// <summary>
        /// Returns a single SuccessfulQuote whose Quote is chosen by quoteRequest.ProductType
        /// alone; no other field of quoteRequest is read.
        /// </summary>
        public async Task<Result<DogQuoteResponse>> RequestQuote(Guid dogId, QuoteRequest quoteRequest)
        {
            // Only Premium selects the premium quote. Standard, and any other ProductType value,
            // fall to the else branch and get the standard quote, qid2.
            if (quoteRequest.ProductType == ProductType.Premium)
            {
                // This Quote matches the first Quote in RequestQuotePackage field for field, so
                // either call hands back the same id, qid1, for a premium request.
                return Result.Success(new DogQuoteResponse(
                dogId: dogId,
                new SuccessfulQuote(
                    new ProductModel(PremiumProduct, StandardProduct, new PartnerInfo("ElraNix", "Insurance/elranix_logo.png",
                        "AlviVel Insurance is provided in partnership with ElraNix Ltd"),
                        new List<string>
                        {
                            "My dog is <b>microchipped</b> as required by law.",
                            "My dog is <b>fully-vaccinated</b> and I will keep the vaccinations up-to-date."
                        }, "<content>* We’ll waive all your contributions to vets’ fees on any claim where your dog earned 500 or more <span command='PaymentsDisclaimerLinkTappedCommand' commandParameter='https://alvivel.example/app-insurance-pitpatpoints' decoration='underline'>AlviVel Points</span> in the preceding calendar month. <span colour='ReversedOrangeText' style='bold'>CARE</span> policies only.</content>",
                        "Our policies have a maximum yearly limit for everything we class as vets’ fees.  Within that overall amount, there are smaller limits for some things.",
                        "<content>* AlviVel <span style='bold'>LIFE</span>™ and Video Vet are subject to <span command='BenefitsDisclaimerLinkTappedCommand' commandParameter='https://alvivel.example/app-insurance-legalterms' decoration='underline'>separate terms</span>.</content>"),
                    new Quote(new Date(2022, 11, 23), "qid1", "£37.45", "£448.74", "£48.08", "£90*", "5%*", new Uri("http://0.0.0.0/"), new Uri("http://0.0.0.0/"),
                        ProductType.Premium)))); 
            }
            else
            {
                // Same ProductModel as the premium branch. Only the Quote differs, and it copies
                // the second Quote of RequestQuotePackage.
                return Result.Success(new DogQuoteResponse(
                dogId: dogId,
                new SuccessfulQuote(
                    new ProductModel(PremiumProduct, StandardProduct, new PartnerInfo("ElraNix", "Insurance/elranix_logo.png",
                        "AlviVel Insurance is provided in partnership with ElraNix Ltd"),
                        new List<string>
                        {
                            "My dog is <b>microchipped</b> as required by law.",
                            "My dog is <b>fully-vaccinated</b> and I will keep the vaccinations up-to-date."
                        }, "<content>* We’ll waive all your contributions to vets’ fees on any claim where your dog earned 500 or more <span command='PaymentsDisclaimerLinkTappedCommand' commandParameter='https://alvivel.example/app-insurance-pitpatpoints' decoration='underline'>AlviVel Points</span> in the preceding calendar month. <span colour='ReversedOrangeText' style='bold'>CARE</span> policies only.</content>",
                        "Our policies have a maximum yearly limit for everything we class as vets’ fees.  Within that overall amount, there are smaller limits for some things.",
                        "<content>* AlviVel <span style='bold'>LIFE</span>™ and Video Vet are subject to <span command='BenefitsDisclaimerLinkTappedCommand' commandParameter='https://alvivel.example/app-insurance-legalterms' decoration='underline'>separate terms</span>.</content>"),
                    new Quote(new Date(2022, 11, 23), "qid2", "£29.12", "£348.78", "£39.23", "£90", "5%", new Uri("http://0.0.0.0/"), new Uri("http://0.0.0.0/"),
                        ProductType.Standard))));
            }
        }
        
        /// <summary>
        /// Expression-bodied, so every read builds a new Product with new lists. Mutating the lists
        /// of one response therefore cannot affect another, and each response from
        /// RequestQuotePackage or RequestQuote gets its own instances. The price markup shows the
        /// same figure as the first condition limit, the yearly vet-fee cap. Two limits are given
        /// as "-" rather than an amount, and the last two benefits read "yes".
        /// </summary>
        private Product PremiumProduct => new(
            name: "CARE",
            tagline: "Our most complete policy",
            features: new List<string>
            {
                "<content><span style='bold'>No</span> excess*</content>", "<content><span style='bold'>Fewer</span> condition limits*</content>", "<content>Includes AlviVel <span style='bold'>LIFE™</span></content>", "<content>Includes <span style='bold'>video vet</span></content>"
            },
            price: "<content><span style='light'>£</span><span style='bold'>10,000</span></content>",
            conditionLimits: new List<ConditionLimit>
            {
                new("Max yearly vet fees", "<content><span style='bold'>£10,000</span></content>"),
                new("Cruciate ligament treatment", "-"),
                new("MRI / CT scans", "-"),
                new("Dental treatment", "£500"),
                new("Complementary therapy", "£450"),
                new("Prescription food", "£100"),
                new("Euthanasia", "£400 "),
            },
            benefits: new List<Benefit>
            {
                new("Kennel fees (£35 excess)", "£250"),
                new("Holiday cancellation", "£250"),
                new("Loss by theft or straying", "£750"),
                new("Advertising and reward", "£250"),
                new("Travel (£100 excess)", "£1000"),
                new("Third-party liability (£250 excess)", "£1m"),
                new("AlviVel LIFE™ included*", "yes"),
                new("Free Video Vet*", "yes"),
            },
            marketingMessages: new List<MarketingMessage>
            {
                new()
                {
                    // This first message sets no DisplayOrder, so it keeps the property's default,
                    // while the next three set 1, 2 and 3. Messages without a link use
                    // Maybe<string>.Nothing, and the last two wrap a string through
                    // MaybeConversions.ToMaybe. The &#x0a; sequences are XML character references
                    // for line feeds inside the markup.
                    Title = "We got you!",
                    Text = "<content>Our <span style='bold'>CARE</span> policy comes with our highest limits and lots of extra benefits. It’s the most complete policy we offer for the most caring dog owner.&#x0a;&#x0a;Swipe left to find out why…</content>",
                    Image = "Insurance/care_shield.png",
                    MarketingLink = Maybe<string>.Nothing
                },
                new()
                {
                    Title = "No Excess",
                    Text = "<content>Provided you exercise your dog regularly we’ll pay your <span style='bold'>excess</span> and <span style='bold'>co-insurance</span> amounts, leaving you nothing to pay when you claim.&#x0a;&#x0a;To be eligible, your dog must earn at least 500 AlviVel Points in the previous calendar month. If they don’t, you may need to make a contribution to your claim (as if you had bought our <span style='bold'>SHARE</span> policy).</content>",
                    Image = "Insurance/excess_icon.png",
                    DisplayOrder = 1,
                    MarketingLink = Maybe<string>.Nothing
                },
                new()
                {
                    Title = "AlviVel LIFE™",
                    Text = "<content>That’s right – If you buy a AlviVel <span style='bold'>CARE</span> policy we’ll give you membership of AlviVel <span style='bold'>LIFE</span>™ for your dog.&#x0a;&#x0a;That means you get all the perks of our VIP club for healthy dogs and happy owners at no extra cost (normal price £3.99/month).&#x0a;&#x0a;<span colour='OrangeText'>More about AlviVel </span><span colour='OrangeText' style='bold'>LIFE</span><span colour='OrangeText'>™.</span></content>",
                    Image = "Insurance/ppl_card.png",
                    MarketingLink = MaybeConversions.ToMaybe("https://www.alvivel.example/pitpatlife/"),
                    DisplayOrder = 2,
                },
                new()
                {
                    Title = "Free 24x7 Video Vet",
                    Text = "<content>Because your dog gets AlviVel <span style='bold'>LIFE</span>™ if you buy a AlviVel <span style='bold'>CARE</span> policy, you get free access to our 24x7 Video Vet service.&#x0a;&#x0a;That means if your dog gets sick at night, or you just want some friendly advice, you can make up to three calls a year without charge.&#x0a;&#x0a;<span colour='OrangeText'>Check the Video Vet terms.</span></content>",
                    Image = "Insurance/video_vet_icon.png",
                    MarketingLink = MaybeConversions.ToMaybe("https://www.alvivel.example/app-insurance-videovet"),
                    DisplayOrder = 3,
                }
            },
            footer: "<content>* We’ll waive all your contributions to vets’ fees on any claim where your dog earned 500 or more <span command=‘PaymentsDisclaimerLinkTappedCommand’ commandParameter=‘https://alvivel.example/app-insurance-pitpatpoints’ decoration=‘underline’>AlviVel Points</span> in the preceding calendar month.</content>"
        );

        /// <summary>
        /// Built the same way as PremiumProduct and fresh on every read. It differs in name,
        /// tagline and features, and in its lower cap, which again appears both in price and in the
        /// first condition limit. It also gives amounts where the premium product has "-", "no" for
        /// the last two benefits, and a footer in plain text without markup.
        /// </summary>
        private Product StandardProduct => new(
            name: "SHARE",
            tagline: "Our low-price alternative",
            features: new List<string>
            {
                "<content>Excess <span style='bold'> applies</span></content>",
                "<content><span style='bold'>More</span> condition limits*</content>",
                "<content>No <span style='bold'>Frills</span></content>"
            },
            price: "<content><span style='light'>£</span><span style='bold'>4000</span></content>",
            conditionLimits: new List<ConditionLimit>
            {
                new("Max yearly vet fees", "<content><span style='bold'>£4,000</span></content>"),
                new("Cruciate ligament treatment", "£750"),
                new("MRI / CT scans", "£750"),
                new("Dental treatment", "£500"),
                new("Complementary therapy", "£450"),
                new("Prescription food", "£100"),
                new("Euthanasia", "£400 "),
            },
            benefits: new List<Benefit>
            {
                new("Kennel fees (£35 excess)", "£250"),
                new("Holiday cancellation", "£250"),
                new("Loss by theft or straying", "£750"),
                new("Advertising and reward", "£250"),
                new("Travel (£100 excess)", "£1000"),
                new("Third-party liability (£250 excess)", "£1m"),
                new("AlviVel LIFE™ included*", "no"),
                new("Free Video Vet*", "no"),
            },
            marketingMessages: new List<MarketingMessage>
            {
                new()
                {
                    // All four standard messages use DisplayOrder 0 and none assigns
                    // MarketingLink. DisplayOrder therefore cannot order them, and their link is
                    // whatever MarketingMessage defaults to; the list order is the only ordering
                    // given here.
                    Title = "We got you!",
                    Text = "<content>Our <span style='bold'>SHARE</span> policy gives you good, basic insurance without frills and at the lowest price we can offer for your dog. Great for cost-conscious pet parents.&#x0a;&#x0a;Swipe left to find out why…</content>",
                    Image = "Insurance/share_shield.png",
                    DisplayOrder = 0
                },
                new()
                {
                    Title = "You share the cost of vets’ bills",
                    Text = "<content>We keep your monthly premium low by asking you to make a <span style='bold'>contribution</span> to any vet bill we pay. You’ll pay a fixed amount of each claim (the <span style='bold'>excess</span>) plus a percentage of what’s left (the <span style='bold'>co-insurance</span>).&#x0a;&#x0a;You can see the exact amounts you’ll need to contribute to each claim below.</content>",
                    Image = "Insurance/excess_icon.png",
                    DisplayOrder = 0
                },
                new()
                {
                    Title = "Lower limits",
                    Text = "<content>All insurers limit the amount(s) you can claim in any policy year. AlviVel <span style='bold'>SHARE</span> has a lower overall limit than AlviVel <span style='bold'>CARE</span>, which helps control costs, and we pass the savings on to you.</content>",
                    Image = "Insurance/lower_limit_icon.png",
                    DisplayOrder = 0
                },
                new()
                {
                    Title = "No frills",
                    Text = "<content>All insurers limit the amount(s) you can claim in any policy year. AlviVel <span style='bold'>SHARE</span> has a lower overall limit than AlviVel CARE, which helps control costs, and we pass the savings on to you.</content>",
                    Image = "Insurance/no_frills_icon.png",
                    DisplayOrder = 0
                }
            },
            footer: "* You need to make these contributions if you make a claim."
        );
    }
}
