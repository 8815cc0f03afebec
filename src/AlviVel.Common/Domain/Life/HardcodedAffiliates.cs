/*
 * Builds a fixed, in-code catalogue of affiliates of five kinds, each keyed by a constant Guid.
 * Each Make method turns a tuple array into Affiliate objects through MakePartner or
 * MakeNonPartner. Both of those funnel into MakeAffiliate, which stamps every record with the same
 * constant timestamp. All chains the five lists on every access and Partners filters it, so each
 * enumeration builds new objects. The two Lazy insurer entries and the Insurers snapshot are the
 * only instances built once and shared. Static fields initialize in textual order, so the Lazy
 * fields must stay declared above Insurers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AlviVel.Common.Time;
using AlviVel.Common.Shared;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Timestamp;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Life
{
    public static class HardcodedAffiliates
    {
        /// <summary>
        /// Filters on each affiliate's IsPartner flag over a new enumeration of All. The result is
        /// deferred, so every enumeration of Partners runs every Make method again.
        /// </summary>
        public static IEnumerable<Affiliate> Partners => All.Where(a => a.IsPartner) ?? throw new System.InvalidOperationException("[NullGuard] Return value of property 'System.Collections.Generic.IEnumerable`1<AlviVel.Common.Domain.Life.Affiliate> AlviVel.Common.Domain.Life.HardcodedAffiliates::Partners()' is null.");
        /// <summary>
        /// Order is insurers, microchip registrars, vets, food suppliers, then daycare providers.
        /// Each access calls the Make methods again, so the affiliates are new instances every
        /// time, except NotInsured and OtherInsurerNotOnTheList, which come from their Lazy fields.
        /// </summary>
        public static IEnumerable<Affiliate> All => MakeInsurers().Concat(MakeMicrochipRegistrars()).Concat(MakeVets()).Concat(MakeFoodSuppliers()).Concat(MakeDaycareProviders()) ?? throw new System.InvalidOperationException("[NullGuard] Return value of property 'System.Collections.Generic.IEnumerable`1<AlviVel.Common.Domain.Life.Affiliate> AlviVel.Common.Domain.Life.HardcodedAffiliates::All()' is null.");

        public static IEnumerable<Affiliate> MakeMicrochipRegistrars()
        {
            // Tuple fields are id, resource key, display name, partner info and the obsolete flag,
            // matching the five-field shape MakePartner takes.
            var data = new[]
            {
                (new Guid("F6540ED0-9050-4F04-BF59-F425A78120C7"), "AnimalTracker", "Animal Tracker", new PartnerInfo(StoreProductCategory.Default, new Guid("D325DC39-54FB-4FC4-83C3-BF45F015A886").ToMaybe(), true), false)
            };

            // Select is deferred: MakePartner runs when the sequence is enumerated, once per entry
            // per enumeration, not when this method returns.
            return data.Select(d => MakePartner(d, AffiliateKind.MicrochipRegistrar)) ?? throw new System.InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerable`1<AlviVel.Common.Domain.Life.Affiliate> AlviVel.Common.Domain.Life.HardcodedAffiliates::MakeMicrochipRegistrars()' is null.");
        }
        public static IEnumerable<Affiliate> MakeFoodSuppliers()
        {
            // Same five-field tuple shape as the microchip registrars, with a single entry whose
            // partner info carries a Guid.
            var data = new[]
            {
                (new Guid("2E791008-CCD3-4239-A1FA-2EE8C90B6411"), "VetSpec", "VetSpec", new PartnerInfo(StoreProductCategory.Default, new Guid("D037EAAA-D02E-40AD-A512-8E34A6DACEAD").ToMaybe(), true), false) 
            }; 

            return data.Select(d => MakePartner(d, AffiliateKind.FoodSupplier)) ?? throw new System.InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerable`1<AlviVel.Common.Domain.Life.Affiliate> AlviVel.Common.Domain.Life.HardcodedAffiliates::MakeFoodSuppliers()' is null.");
        }
        public static IEnumerable<Affiliate> MakeVets()
        {
            // Vets use a four-field tuple with no partner info, so they go through MakeNonPartner
            // and end up with Maybe<PartnerInfo>.Nothing.
            var data = new[]
            {
                (new Guid("B1723B6E-B4BE-4BB5-8283-68B1850609F7"), "VetsNow", "Vets Now", false)
            };

            // Like the other Make methods, this returns a deferred sequence; the vet affiliate is
            // created anew on every enumeration.
            return data.Select(d => MakeNonPartner(d, AffiliateKind.Vet)) ?? throw new System.InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerable`1<AlviVel.Common.Domain.Life.Affiliate> AlviVel.Common.Domain.Life.HardcodedAffiliates::MakeVets()' is null.");
        }
        public static IEnumerable<Affiliate> MakeDaycareProviders()
        {
            // This partner info has no Guid (Maybe<Guid>.Nothing), unlike the microchip-registrar
            // and food-supplier entries.
            var data = new[]
            {
                (new Guid("7856cfce-9209-449f-8458-7c22d5d31d34"), "Dogtopia", "Dogtopia", new PartnerInfo(StoreProductCategory.Default, Maybe<Guid>.Nothing, true),false)
            };

            return data.Select(d => MakePartner(d, AffiliateKind.DaycareProvider)) ?? throw new System.InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerable`1<AlviVel.Common.Domain.Life.Affiliate> AlviVel.Common.Domain.Life.HardcodedAffiliates::MakeDaycareProviders()' is null.");
        }
        
        /// <summary>
        /// Builds the insurer list in display order: NotInsured first, then obsolete CDV entries,
        /// then current partners and obsolete AlviVel partners sorted together by display name,
        /// then the declined-answer entry, and OtherInsurerNotOnTheList last.
        /// </summary>
        static IEnumerable<Affiliate> MakeInsurers()
        {
            // Current partner insurers are four-field tuples; the trailing Select widens each to
            // MakePartner's five-field shape with the obsolete flag fixed to false. One entry uses
            // the PartnerInfo overload that also takes a Uri and a Regex. That pattern is anchored
            // at both ends and ends with an empty alternative, so an empty string matches it as
            // well as the two digit-count forms.
            var data = new[]
            {
                // Partners
                (new Guid("e3d32d9e-b4e3-469f-b63a-7503d361fc4b"), "AlviVel", "AlviVel Insurance", new PartnerInfo(StoreProductCategory.Default, Maybe<Guid>.Nothing, false)),
                (new Guid("c60c1450-6529-4d28-9689-670e91106fe9"), "MoreThan", "MORE TH>N",
                    new PartnerInfo(new Uri("https://insurer.example/pet-insurance/alvivel-life-prizes-terms-and-conditions"),
                        StoreProductCategory.MoreThan,
                        new Regex(@"^((RSAP[0-9]{8}00)|(AAAA[0-9]{10})|)$"), new Guid("a5bb0054-93ee-4873-9dd8-7183f7171167").ToMaybe(), true)),                
                (new Guid("c5d393b7-f8ac-4b9c-965a-15dde677adde"), "BoughtByMany", "ManyPets", new PartnerInfo(StoreProductCategory.Default, new Guid("0a1f4fff-8756-473d-bfda-de519987a5f6").ToMaybe(), false)),
                (new Guid("6d340988-fe6e-4f60-862c-e687533d808d"), "Dotsure", "Dotsure", new PartnerInfo(StoreProductCategory.Default, Maybe<Guid>.Nothing, true)),

            }.Select(p => MakePartner(new(p.Item1, p.Item2, p.Item3, p.Item4, false), AffiliateKind.Insurer));

            // Each entry here becomes a non-partner insurer whose obsolete flag is false (see the
            // MakeNonPartner call below). Their order in this array does not matter, because they
            // are sorted by display name together with the current partners.
            var obsoleteAlviVelPartnerData = new[]
            {
                (new Guid("fc609b06-da03-4dc5-8311-9ae44660966b"), "FourPaws", "4 Paws"),
                (new Guid("27825e09-a60c-4670-b383-da602c996a29"), "Admiral", "Admiral"),
                (new Guid("3a03b80b-784f-44d4-8d77-0a08babf977c"), "Agria", "Agria"),
                (new Guid("DF9B9310-CA7F-430E-8D7E-0A61D664DED4"), "AKC", "AKC"),
                (new Guid("eec865aa-696b-44f7-b6a2-8d66d9d9b3c2"), "AnimalFriends", "Animal Friends"),
                (new Guid("7b9b313b-2327-4d11-b58e-d10c5f6b9630"), "Argos", "Argos"),
                (new Guid("C4F5AECC-DE13-4B3E-9420-EADB8EED212F"), "ASPCA", "ASPCA"),
                (new Guid("8608a98d-5aa1-4359-a99a-fe2fb1b0a5ea"), "Aviva", "Aviva"),
                (new Guid("9DAA6A13-B15D-49AC-99E5-0F2EC0C10609"), "Churchill", "Churchill"),
                (new Guid("6aa165f1-2135-4ed9-ae9f-bb41f607b2e8"), "CoOp", "Co-op"),
                (new Guid("B1C86B1B-504D-4A27-82F7-02BED840988C"), "CoverMyPet", "Cover My Pet"),
                (new Guid("62cce6b9-e683-43ad-a3e9-90c3e5735669"), "DirectLine", "Direct Line"),
                (new Guid("67339256-B977-4C36-8571-C9C4AE095C4D"), "Embrace", "Embrace"),
                (new Guid("c9988aa6-c944-4386-aeec-e5529a888a80"), "Everypaw", "Everypaw"),
                (new Guid("AE754BCF-D274-4E9B-A2A8-03DE8A68DF17"), "Fetch", "Fetch"),
                (new Guid("F6E5AB77-7DDB-4D9C-825A-DD5D9BB7D6A7"), "Figo", "Figo"),
                (new Guid("709FB91B-2F3D-43AE-9DD2-22607D915BC0"), "HealthyPaws", "Healthy Paws"),
                (new Guid("1B54B035-D151-4728-A930-9AB41F01551D"), "HealthyPets", "Healthy Pets"),
                (new Guid("BFFAF45B-D02B-4EFB-9EF6-2A3748E6C3E0"), "HelpUCover", "HelpUCover"),
                (new Guid("BC0FC0C1-3601-4D73-879C-A243D25094D4"), "Emporium", "Insurance Emporium"),
                (new Guid("05E204B6-8B4E-4023-9618-8B19A6137815"), "ItchInsure", "Itch Insure"),
                (new Guid("fe5f92fb-3187-406d-ba0a-6ee6dd6abf3a"), "JohnLewis", "John Lewis"),
                (new Guid("85085D71-5921-4EFE-8003-07713909CF05"), "KennelClub", "Kennel Club"),
                (new Guid("08904616-F431-4BD0-9A2B-6A210E821478"), "Lemonade", "Lemonade"),
                (new Guid("AE6B7150-96D7-439D-8937-D15D1EE6044A"), "Metlife", "Metlife"),
                (new Guid("53945DA3-415E-452D-B30B-F9959A82B9AE"), "Napo", "Napo"),
                (new Guid("380316B9-987D-4EAB-B32D-DACCC55554D8"), "Nationwide", "Nationwide"),
                (new Guid("68AC5973-056D-4FCC-9CBB-FF798BB00F3B"), "PDSA", "PDSA"),
                (new Guid("B56A7FC7-1396-41B9-8132-DDF8D8436A42"), "PerfectPet", "Perfect Pet"),
                (new Guid("e2f9559b-0cd2-4b48-9960-55d11c47c6e9"), "PetProtect", "Pet Protect"),
                (new Guid("b9580c01-71f9-46c4-bd8e-a38138a9d5c5"), "Petplan", "Petplan"),
                (new Guid("2D8662DA-6287-4691-AB72-3FB4C43EE9C2"), "Petsure", "Petsure"),
                (new Guid("8933C353-4D16-40D1-9A90-07E433FEFC87"), "PostOffice", "Post Office"),
                (new Guid("088B54C6-FE4B-46ED-B518-EB65D0164195"), "Puffin", "Puffin"),
                (new Guid("72EAC06D-C987-4C19-B934-5B0CEA45A8BD"), "Pumpkin", "Pumpkin"),
                (new Guid("B03378C1-9EA4-46C3-BFD3-003357883259"), "PurelyPets", "Purely Pets"),
                (new Guid("9ac99158-d3f3-4d84-98eb-a640bb2d00c3"), "Sainsbury", "Sainsbury's Bank"),
                (new Guid("50ABEBE3-802E-4A94-8E15-C4FC5300F521"), "ScratchAndPatch", "Scratch and Patch"),
                (new Guid("0D689A10-3123-458A-8DD5-FB7E1AE1D8EA"), "Spot", "Spot"),
                (new Guid("713AAF1B-4D68-4979-8E4F-2047DEA4CAE5"), "SpotOn", "Spot On"),
                (new Guid("34a25c12-5e73-457c-a24e-75a44f6de682"), "Tesco", "Tesco Bank"),
                (new Guid("66AF4DF5-6149-4D4D-8768-0ADA362682EF"), "Trupanion", "Trupanion"),
                (new Guid("6FAABFBB-D9FD-4B2E-BCC0-EB3F0F100B7D"), "VetsMedicover", "Vets Medicover"),
                (new Guid("BE486D2D-FC0A-4079-8407-6F163197AAAA"), "Waggel", "Waggel")
            };

            // These are the only insurers created with the obsolete flag true. They keep this
            // array's order in the output and come right after NotInsured, ahead of the sorted
            // block.
            var obsoleteCdvData = new[]
            {
                (new Guid("68596E20-29D2-4E91-BD56-27986AD9096B"), "AA", "AA"),
                (new Guid("3FBD9F8D-987F-488E-96CF-FC242F8AD062"), "ASDA", "ASDA"),
                (new Guid("AD98FF1E-7727-4EAA-83B2-0A259F04AC22"), "Computerquote", "Computerquote"),
                (new Guid("938A61FF-116F-4AC7-993C-62CD13A0BC59"), "Debenhams", "Debenhams"),
                (new Guid("57B79FAA-0557-43BA-A954-5AC03E857DE8"), "Geoffrey", "Geoffrey"),
                (new Guid("45B9B9E0-15A3-4929-B01F-EA3BC2C0AB0C"), "InsureYourPaws", "Insure Your Paws"),
                (new Guid("78b92b39-6214-490d-967e-57eed96453be"), "LegalAndGeneral", "Legal & General"),
                (new Guid("f466ff45-1c2c-4f5f-ac1a-eac00d643c46"), "LifetimePetCover", "Lifetime Pet Cover"),
                (new Guid("5774e232-dea7-4e48-a1dd-d7c225996f38"), "LiverpoolVictoria", "LV - Liverpool Victoria"),
                (new Guid("443aba4f-223b-4ecc-93d7-d5c9ae833aad"), "MarksAndSpencer", "Marks & Spencer"),
                (new Guid("DAF6641B-F3F3-49D4-A260-421E7804369B"), "MiPetCover", "MiPetCover"),
                (new Guid("9BB72F72-D5A5-416E-B714-229095E7B661"), "PawsAndClaws", "Paws & Claws"),
                (new Guid("181105FE-C65E-4099-B888-C64AC277B048"), "Petguard", "Petguard"),
                (new Guid("B739B884-0209-42CA-A156-A78C44101CC0"), "PetInsuranceCoUk", "Pet-Insurance.co.uk"),
                (new Guid("EE182881-C541-41F7-AA53-E48DE8F61C5C"), "Petwise", "Petwise"),
                (new Guid("B0AC3410-C0ED-475E-8402-18ABC021327E"), "RSPCA", "RSPCA"),
                (new Guid("2A1C7896-1835-4DF6-8350-0EE06E443FD5"), "Sterling", "Sterling"),
                (new Guid("BF9C0FEA-37F4-43A2-B7E6-08A9EC5A8B1F"), "Ultimate", "Ultimate")
            };

            // Deferred like the partner Select, so each enumeration of the result creates fresh
            // non-partner affiliates.
            var obsoleteAlviVelPartners = obsoleteAlviVelPartnerData.Select(n => MakeNonPartner(new(n.Item1, n.Item2, n.Item3, false), AffiliateKind.Insurer));
            var obsoleteCdvPartners = obsoleteCdvData.Select(n => MakeNonPartner(new(n.Item1, n.Item2, n.Item3, true), AffiliateKind.Insurer));

            // The variable holds the declined-answer entry, whose Guid is separate from
            // OtherInsurerNotOnTheList's. It is rebuilt on every MakeInsurers call rather than
            // cached in a Lazy.
            var otherInsurer = MakeNonPartner(new(new Guid("818b7c0b-bd78-4f87-b35a-37accb74d6ba"), "DeclinedAnswer", "I prefer not to say", false), AffiliateKind.Insurer);
            // OrderBy uses the default, culture-sensitive string comparer on the display text, not
            // on the resource key. A display name beginning with a digit therefore sorts ahead of
            // ones beginning with letters. OrderBy is stable, so equal names keep their input
            // order, with current partners first.
            var orderedPartners = data.Concat(obsoleteAlviVelPartners).OrderBy(a => a.DisplayName.Value);

            // NotInsured.Value is read eagerly when this method runs, not when the sequence is
            // enumerated. The first and last items are therefore the same cached instances in
            // every list this method returns.
            return NotInsured.Value.ToSingleItemEnumerable()
                .Concat(obsoleteCdvPartners)
                .Concat(orderedPartners)
                .Concat(otherInsurer.ToSingleItemEnumerable())
                .Concat(OtherInsurerNotOnTheList.Value.ToSingleItemEnumerable());
        }
        /// <summary>
        /// Created on first Value access and then shared, so every insurer list ends with this same
        /// instance.
        /// </summary>
        public static Lazy<Affiliate> OtherInsurerNotOnTheList = new(() => MakeNonPartner(new(new Guid("101cfa28-0973-499f-a355-1e1fb7164db9"), "Other", 
            "Another insurer not on this list", false), AffiliateKind.Insurer));
        /// <summary>
        /// Always the first item of MakeInsurers output; it is built once on first Value access.
        /// </summary>
        public static readonly Lazy<Affiliate> NotInsured = new(() => MakeNonPartner(new(new Guid("2a75cfde-3014-437b-a7cf-6719440c884b"), "NotInsured", "No - not insured", false), AffiliateKind.Insurer));

        /// <summary>
        /// Materialized once during type initialization, so later reads see the same Affiliate
        /// instances, unlike All. Static initializers run in textual order. MakeInsurers reads
        /// NotInsured.Value and OtherInsurerNotOnTheList.Value, so this field must stay below both.
        /// Moved above them, those fields would still be null, and type initialization would fail
        /// with a NullReferenceException wrapped in TypeInitializationException.
        /// </summary>
        public static readonly IReadOnlyCollection<Affiliate> Insurers = MakeInsurers().ToList().AsReadOnly();

        /// <summary>
        /// Item4 is the obsolete flag; no partner info is attached, so the affiliate gets
        /// Maybe&lt;PartnerInfo&gt;.Nothing.
        /// </summary>
        static Affiliate MakeNonPartner((Guid, string, string, bool) info, AffiliateKind kind) =>
            MakeAffiliate(info.Item1, info.Item2, info.Item3, Maybe<PartnerInfo>.Nothing, kind, info.Item4);

        /// <summary>
        /// Wraps the PartnerInfo in a Maybe so it sits beside non-partners in the same Affiliate
        /// shape; Item5 is the obsolete flag.
        /// </summary>
        static Affiliate MakePartner((Guid, string, string, PartnerInfo, bool) info, AffiliateKind kind) =>
            MakeAffiliate(info.Item1, info.Item2, info.Item3, info.Item4.ToMaybe(), kind, info.Item5);

        static Affiliate MakeAffiliate(Guid id, string resourceKey, string displayName,
            Maybe<PartnerInfo> partnerInfo, AffiliateKind kind, bool isObsolete)
        {
            // Every affiliate gets the same constant date at midday UTC, attributed to the Life
            // component. Records therefore look identical across runs instead of varying with
            // startup time. A new timestamp object is built per affiliate.
            var hardCodedTimestamp = new TraceableTimestamp(ApplicationComponent.Life, new UtcTime(new Date(2019, 2, 14), TimeOfDay.Midday));
            // Target-typed new builds the Affiliate. The argument order is id, created, modified
            // (both the same timestamp), kind, resource key, display name, partner info, then the
            // obsolete flag.
            return new(id, hardCodedTimestamp, hardCodedTimestamp, kind, new IdentifierString(resourceKey), new NonEmptyString(displayName), partnerInfo, isObsolete);
        }
    }
}
