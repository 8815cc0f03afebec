// Stand-in for the AlviVel legacy API's food recommendations and GPS monitor pairing.
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.DataTransferObjects;
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Common.Enums;
using AlviVel.Common.Enums.Food;
using AlviVel.Common.Enums.Physiological;
using AlviVel.Common.Identification;
using AlviVel.Common.Location.Utilities;
using AlviVel.Common.Monitors;
using AlviVel.Common.Monitors.Pairing;
using AlviVel.Common.Support.Food;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using LegacyDog = AlviVel.Common.Legacy.DTO.Dog;
using LifeStage = AlviVel.Common.Enums.Physiological.LifeStage;
using MonitorType = AlviVel.Common.Shared.Enums.MonitorType;
using WeightUnit = AlviVel.Common.UnitOfMeasure.WeightUnit;

namespace AlviVel.Server
{
    public static class TypedLegacy
    {
        private static readonly FoodRangeDto Range = new FoodRangeDto { Id = FoodRangeIds.AlviVel, Name = "AlviVel", PurchaseLink = "https://shop.alvivel.example/food" };

        private static readonly FoodRecipeDto[] Recipes =
        {
            Recipe("Puppy", 4000),
            Recipe("Adult", 3700),
            Recipe("Senior", 3400),
            Recipe("Light", 3200)
        };

        public static void Map(RouteGroupBuilder routes)
        {
            routes.MapGet("/User/{u:guid}/FoodRange/{range:guid}/FoodRecipes", (HttpContext ctx, Guid u, Guid range) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                return range == Range.Id ? Json.Ok(Recipes.ToList()) : Results.NotFound();
            });
            routes.MapGet("/User/{u:guid}/FoodRange/{range:guid}/FoodRecipe/Dog/{d:guid}", (HttpContext ctx, Guid u, Guid range, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                if (range != Range.Id) return Results.NotFound();
                lock (Db.Sync) return Json.Ok(Recommendation(dog));
            });
            routes.MapPost("/User/{u:guid}/FoodRecipe/{recipe:guid}/Dog/{d:guid}", (HttpContext ctx, Guid u, Guid recipe, Guid d) => SelectRecipe(ctx, u, d, recipe));
            routes.MapPut("/User/{u:guid}/FoodRecipe/{recipe:guid}/Dog/{d:guid}", (HttpContext ctx, Guid u, Guid recipe, Guid d) => SelectRecipe(ctx, u, d, recipe));
            routes.MapDelete("/User/{u:guid}/FoodRecipe/Dog/{d:guid}", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    Db.FoodSelections.Remove(d);
                    return Json.Ok(Recommendation(dog));
                }
            });

            // GPS monitors, paired by serial number.
            routes.MapGet("/Users/{u:guid}/Dogs/{d:guid}/Monitors", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    var monitor = TypedLocation.MonitorOf(d);
                    if (monitor != null) return Json.Ok(new DogMonitor(d, TypedLocation.ToDto(monitor)));
                    // A Bluetooth monitor is the dog's legacy monitor, paired by the app.
                    return Json.Ok(dog.Monitor == null ? null : new DogMonitor(d, BluetoothMonitorOf(dog.Monitor)));
                }
            });
            routes.MapPost("/Users/{u:guid}/Dogs/{d:guid}/Monitors", async (HttpContext ctx, Guid u, Guid d) => await Pair(ctx, u, d, false));
            routes.MapPut("/Users/{u:guid}/Dogs/{d:guid}/Monitors/replace", async (HttpContext ctx, Guid u, Guid d) => await Pair(ctx, u, d, true));
            routes.MapDelete("/Users/{u:guid}/Dogs/{d:guid}/Monitors", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out _);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    var monitor = TypedLocation.MonitorOf(d);
                    if (monitor == null) return Json.Error(404, "The dog has no GPS monitor");
                    monitor.DogId = null;
                    monitor.Reason = AlviVel.Common.Location.LiveTrackingReason.None;
                    Db.TouchDog(d);
                }

                TypedLocation.Push(d);
                return Json.Ok(true);
            });
            routes.MapPut("/Users/{u:guid}/Dogs/{from:guid}/Monitors/transfer/{to:guid}", (HttpContext ctx, Guid u, Guid from, Guid to) =>
            {
                var denied = Auth.RequireDog(ctx, u, from, out _) ?? Auth.RequireDog(ctx, u, to, out _);
                if (denied != null) return denied;
                PairResponse response;
                lock (Db.Sync)
                {
                    var monitor = TypedLocation.MonitorOf(from);
                    if (monitor == null)
                        response = Failed(new PairError.UnexpectedServerFailure("The dog has no GPS monitor to transfer"));
                    else if (TypedLocation.MonitorOf(to) != null)
                        response = Failed(new PairError.AttachedThisDog(Info(to)));
                    else
                    {
                        monitor.DogId = to;
                        Db.TouchDog(from);
                        Db.TouchDog(to);
                        response = Paired(to, monitor);
                    }
                }

                TypedLocation.Push(from);
                TypedLocation.Push(to);
                return Json.Ok(response);
            });
        }

        private static async System.Threading.Tasks.Task<IResult> Pair(HttpContext ctx, Guid u, Guid d, bool replace)
        {
            var denied = Auth.RequireDog(ctx, u, d, out _);
            if (denied != null) return denied;
            // Read by hand: DogPairRequest.DogId is an Id<Dog>, whose converter attribute names an open generic type.
            var pairRequest = (await Json.ReadObject(ctx.Request))["PairRequest"] as Newtonsoft.Json.Linq.JObject;
            if (pairRequest?.Value<string>("Type") != "Location" || pairRequest.Value<string>("SerialNumber") == null)
                return Json.Error(400, "A location pair request is required");
            var serial = pairRequest.Value<string>("SerialNumber").Trim().ToUpperInvariant();
            PairResponse response;
            Guid? previousDog = null;
            lock (Db.Sync)
            {
                TypedLocation.Monitors.TryGetValue(serial, out var monitor);
                var current = TypedLocation.MonitorOf(d);
                if (serial.Length < 4 || !serial.Any(char.IsLetter) || !new Base26LuhnAlgorithmChecksumValidator().IsValid(serial))
                    response = Failed(new PairError.InvalidCode());
                else if (monitor?.DogId == d)
                    response = Failed(new PairError.AttachedThisDog(Info(d)));
                else if (monitor?.DogId != null && Db.DogOwners.TryGetValue(monitor.DogId.Value, out var owners) && owners.Contains(u))
                    response = Failed(new PairError.AttachedOtherDog(Info(d), Info(monitor.DogId.Value)));
                else if (monitor?.DogId != null || (monitor != null && monitor.UserId != u))
                    response = Failed(new PairError.AttachedSomeoneElsesDog());
                else if (current != null && !replace)
                    response = Failed(new PairError.AttachedThisDog(Info(d)));
                else
                {
                    if (current != null) current.DogId = null;
                    monitor ??= new GpsMonitor
                    {
                        Id = Guid.NewGuid(),
                        SerialNumber = serial,
                        CommunicationId = 100000 + TypedLocation.Monitors.Count + 1,
                        UserId = u
                    };
                    previousDog = monitor.DogId;
                    monitor.DogId = d;
                    monitor.UserId = u;
                    TypedLocation.Monitors[serial] = monitor;
                    Db.TouchDog(d);
                    response = Paired(d, monitor);
                }
            }

            TypedLocation.Push(d);
            return Json.Ok(response);
        }

        private static PairResponse Paired(Guid dogId, GpsMonitor monitor) =>
            new PairResponse(new DogMonitor(dogId, TypedLocation.ToDto(monitor)), Maybe<PairResponseError>.Nothing);

        /// <summary>The app's view of a Bluetooth monitor, from the monitor kept for it (battery and versions as last fetched).</summary>
        private static BluetoothMonitor BluetoothMonitorOf(AlviVel.Common.Legacy.DTO.Monitor monitor)
        {
            var stored = Db.Monitors.TryGetValue(monitor.Id, out var kept) ? kept : monitor;
            return new BluetoothMonitor(stored.Id,
                new AlviVel.Common.Support.MonitorVersion(stored.Model, string.IsNullOrEmpty(stored.FirmwareVersion) ? Maybe<string>.Nothing : stored.FirmwareVersion.ToMaybe(),
                    string.IsNullOrEmpty(stored.HardwareVersion) ? Maybe<string>.Nothing : stored.HardwareVersion.ToMaybe()),
                AlviVel.Common.Shared.DataTransfer.ConnectionKey.From(stored.ConnectionKey),
                AlviVel.Common.Shared.DataTransfer.ConnectionKey.From(stored.IotHubSymmetricKey),
                stored.Epoch, new AlviVel.Common.Support.IeeeAddress(stored.IeeeAddress),
                stored.BatteryVoltage == null ? Maybe<Voltage>.Nothing : Voltage.FromMillivolts(stored.BatteryVoltage.Value).ToMaybe());
        }

        private static PairResponse Failed(PairError error) =>
            new PairResponse(Maybe<DogMonitor>.Nothing, new PairResponseError(error));

        private static PairError.DogInfo Info(Guid dogId) =>
            new PairError.DogInfo(dogId, Db.Dogs.TryGetValue(dogId, out var dog) ? dog.Name : "");

        private static IResult SelectRecipe(HttpContext ctx, Guid u, Guid d, Guid recipe)
        {
            var denied = Auth.RequireDog(ctx, u, d, out var dog);
            if (denied != null) return denied;
            if (Recipes.All(r => r.Id != recipe)) return Json.Error(404, "Unknown recipe");
            lock (Db.Sync)
            {
                Db.FoodSelections[d] = recipe;
                return Json.Ok(Recommendation(dog));
            }
        }

        /// <summary>
        /// The recipe for the dog's life stage and weight (or the one chosen), and how much of it a day: resting
        /// energy 70 x kg^0.75 for the target weight, scaled for life stage and neutering, plus active energy from
        /// the last fortnight's exercise.
        /// </summary>
        private static FoodRecommendationDto Recommendation(LegacyDog dog)
        {
            var breed = Db.BreedOf(dog);
            var birth = dog.BirthDate != null && dog.BirthDate.IsValid ? dog.BirthDate.ToDateTime() : Settings.UtcNow.Date;
            var today = Settings.UtcNow.Date;
            var ageMonths = Math.Max(0, (today.Year - birth.Year) * 12 + today.Month - birth.Month - (today.Day < birth.Day ? 1 : 0));
            var lifeStage = ageMonths < breed.AdultFromAgeInMonths ? LifeStage.Puppy
                : breed.SeniorFromAgeInMonths > 0 && ageMonths >= breed.SeniorFromAgeInMonths ? LifeStage.Senior : LifeStage.Adult;

            var latestWeight = HandlerRoutes.Sync.LatestValue(dog.Id, "Weight")?["Kilograms"];
            var weightKg = latestWeight != null ? latestWeight.ToObject<double>() : Activity.WeightKg(dog);
            var idealToken = HandlerRoutes.Sync.LatestValue(dog.Id, "IdealWeight")?["Kilograms"];
            var idealKg = idealToken != null ? idealToken.ToObject<double>() : dog.IdealWeightKg;
            var ratio = idealKg > 0 && weightKg > 0 ? weightKg / idealKg : 1;
            var status = lifeStage == LifeStage.Puppy ? IdealWeightStatus.TooYoung
                : idealKg <= 0 ? IdealWeightStatus.IdealWeightNotSet
                : ratio > 1.3 ? IdealWeightStatus.Obese
                : ratio > 1.15 ? IdealWeightStatus.Overweight
                : ratio > 1.05 ? IdealWeightStatus.OverIdeal
                : ratio >= 0.95 ? IdealWeightStatus.Ideal
                : ratio >= 0.85 ? IdealWeightStatus.UnderIdeal : IdealWeightStatus.Underweight;
            var explanation = idealKg <= 0 || lifeStage == LifeStage.Puppy ? WeightExplanation.IdealWeightNotSet
                : ratio < 0.95 ? WeightExplanation.UnderIdeal
                : ratio <= 1.05 ? WeightExplanation.Ideal
                : ratio <= 1.15 ? WeightExplanation.OverIdealButClose : WeightExplanation.OverIdealButFar;

            var recipe = Db.FoodSelections.TryGetValue(dog.Id, out var chosen) ? Recipes.First(r => r.Id == chosen)
                : lifeStage == LifeStage.Puppy ? Recipes[0]
                : lifeStage == LifeStage.Senior ? Recipes[2]
                : explanation == WeightExplanation.OverIdealButFar ? Recipes[3] : Recipes[1];

            var gps = TypedLocation.MonitorOf(dog.Id) != null;
            var recent = Activity.DaysWithData(dog, today.AddDays(-14), today);
            var sufficiency = dog.Monitor == null && !gps ? ActivityDataSufficiency.NoMonitor
                : recent.Count < 3 ? ActivityDataSufficiency.Insufficient : ActivityDataSufficiency.Sufficient;
            var useIdeal = idealKg > 0 && lifeStage != LifeStage.Puppy && ratio > 1.05;
            var targetKg = useIdeal ? idealKg : weightKg;
            var multiplier = (lifeStage == LifeStage.Puppy ? 2.0 : lifeStage == LifeStage.Senior ? 1.4 : 1.6) * (dog.Neutered ? 0.9 : 1.0);
            var resting = (int) Math.Round(targetKg > 0 ? 70 * Math.Pow(targetKg, 0.75) : 0);
            var exerciseMinutes = sufficiency == ActivityDataSufficiency.Sufficient ? recent.Average(day => day.Activeness) : breed.DailyExerciseMinutes;
            var active = (int) Math.Round(exerciseMinutes * targetKg * 0.08);
            var total = (int) Math.Round(resting * multiplier + active);
            var lastWeighed = Db.Occurrences.Where(o => o.ParentId == dog.Id && o.DataAlias == "Weight" && !o.Deleted).Select(o => (DateTime?) o.Time).Max()
                              ?? (dog.LastModified != null && dog.LastModified.IsValid ? dog.LastModified.ToDateTime() : Settings.UtcNow);
            var daysSinceWeighed = Math.Max(0, (int) (Settings.UtcNow - lastWeighed).TotalDays);
            var unit = dog.WeightUnit == AlviVel.Common.Legacy.Enums.WeightUnit.Pound ? WeightUnit.Pound : WeightUnit.Kilogram;

            Maybe<FoodQuantityRecommendation> quantity = weightKg <= 0
                ? Maybe<FoodQuantityRecommendation>.Nothing
                : new FoodQuantityRecommendation
                {
                    FoodRecipe = recipe,
                    Info = new FoodQuantityRecommendationInfo
                    {
                        Breed = breed.Name,
                        Age = Age.FromMonths(ageMonths),
                        Gender = dog.IsFemale ? Gender.Female : Gender.Male,
                        IsNeutered = dog.Neutered,
                        CurrentWeight = Weight.From(WeightUnit.Kilogram, weightKg),
                        LifeStage = lifeStage,
                        IdealWeight = idealKg > 0 ? Weight.From(WeightUnit.Kilogram, idealKg) : Maybe<Weight>.Nothing,
                        ActivityDataSufficiency = sufficiency,
                        ActiveCaloriesPerDay = active,
                        RestingCaloriesPerDay = resting,
                        TotalCaloriesPerDay = total,
                        AmountInGrams = (int) Math.Round(total / recipe.EnergyDensityKCalPerGram),
                        TargetWeight = Weight.From(WeightUnit.Kilogram, targetKg),
                        TargetWeightSource = useIdeal ? TargetWeightSource.IdealWeight : TargetWeightSource.CurrentWeight,
                        IdealWeightStatus = status,
                        HasStaleWeightRecord = daysSinceWeighed > 30,
                        DaysSinceLastWeightRecorded = daysSinceWeighed,
                        AdultFromMonths = breed.AdultFromAgeInMonths,
                        MinimumFeedingRequirementMultiplier = multiplier,
                        TreatingFraction = 0.1,
                        WeightUnit = unit
                    }
                };

            return new FoodRecommendationDto
            {
                RecipeRecommendation = new FoodRecipeRecommendation
                {
                    FoodRecipe = recipe,
                    Info = new FoodRecipeRecommendationInfo
                    {
                        LifeStage = lifeStage,
                        WeightExplanation = explanation,
                        WeightStatus = status,
                        AdultFromMonths = breed.AdultFromAgeInMonths,
                        SeniorFromYears = breed.SeniorFromAgeInMonths / 12,
                        FallbackRecipeBinomialName = Maybe<string>.Nothing,
                        Age = Age.FromMonths(ageMonths)
                    }
                },
                QuantityRecommendation = quantity,
                MonitorType = dog.Monitor != null ? MonitorType.Bluetooth : gps ? MonitorType.Cellular : Maybe<MonitorType>.Nothing
            };
        }

        private static FoodRecipeDto Recipe(string name, int energyDensity) => new FoodRecipeDto
        {
            Id = NameGuid("recipe:" + name),
            Name = name,
            Logo = "food_" + name.ToLowerInvariant() + ".png",
            PurchaseLink = Range.PurchaseLink + "/" + name.ToLowerInvariant(),
            EnergyDensity = energyDensity,
            FoodRange = Range,
            MarketingMessages = new List<MarketingMessage>()
        };

        private static Guid NameGuid(string name)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(name)));
        }
    }
}
