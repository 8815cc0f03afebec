/*
 * Presents the details of one food recipe recommendation for a dog. Init stores the dog and the
 * recommendation and decides which explanation sections are visible. It also formats the
 * previously fed text, builds age explanation segments from gendered resource templates and
 * refills the marketing carousel. The two buy commands read purchase links from
 * RecipeRecommendation, so they depend on Init having run first. Page state is kept in
 * change-notifying fields read through GetField and written through SetField.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Enums.Food;
using AlviVel.Common.Enums.Physiological;
using AlviVel.Mobile.UI.Controls.SegmentedLabel;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Monitors;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Common.DataTransferObjects;
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Mobile.UI.Extensions;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Mobile.Messaging;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Food
{
    public class FoodRecipeInfoPageModel : FoodBasePageModel
    {
        private readonly ISegmentDefinitionParser _segmentDefinitionParser;

        public FoodRecipeInfoPageModel(IModalService modalService, IMessenger messenger, IBaseFactory baseFactory, IFetchModalPusher fetchModalPusher, ISegmentDefinitionParser segmentDefinitionParser, IDogProfileLauncher dogProfileLauncher)
            : base(modalService, messenger, baseFactory, fetchModalPusher, dogProfileLauncher)
        {
            _segmentDefinitionParser = segmentDefinitionParser;
            MarketingMessages = new FastObservableCollection<CarouselItem>();
            // Each command ignores its parameter and starts the matching purchase method.
            BuyNowCommand = new BaseCommand(obj => BuyNow());
            BuyOtherCommand = new BaseCommand(obj => BuyOther());
        }

        private async Task BuyNow()
        {
            // new Uri throws when the purchase link is null or malformed, before anything is
            // opened.
            await _openUrlService.OpenOnDevice(new Uri(RecipeRecommendation.FoodRecipe.PurchaseLink));
        }

        private async Task BuyOther()
        {
            // This link comes from the recipe's food range, not from the recipe itself.
            await _openUrlService.OpenOnDevice(new Uri(RecipeRecommendation.FoodRecipe.FoodRange.PurchaseLink));
        }

        public void Init(FoodRecipeRecommendation foodRecommendation, Dog dog)
        {
            Dog = dog;
            RecipeRecommendation = foodRecommendation;
            // Every life stage except Puppy shows the weight section; for puppies
            // WeightExplanationOptions is not replaced, so it keeps whatever value it had.
            ShowWeightExplanation = foodRecommendation.Info.LifeStage != LifeStage.Puppy;
            if (ShowWeightExplanation)
                WeightExplanationOptions = new WeightExplanationOptions(RecipeRecommendation);

            // The fallback name is read with Value only when HasValue is true, which guards the
            // format call below.
            ShowPreviouslyFed = foodRecommendation.Info.FallbackRecipeBinomialName.HasValue;
            if (ShowPreviouslyFed)
                PreviouslyFed = string.Format(FoodResources.FoodRecipeInfoPageFallbackFoodDescription, foodRecommendation.Info.FallbackRecipeBinomialName.Value);
            // SetAgeExplanation takes the gender from the dog argument and the name from the Dog
            // property just set.
            SetAgeExplanation(Dog, foodRecommendation);

            PopulateCarouselContent(foodRecommendation);
        }

        private void PopulateCarouselContent(FoodRecipeRecommendation foodRecipeRecommendation)
        {
            // Each marketing message's title, image, text and link become one CarouselItem, and
            // Reset is called with them on the collection created in the constructor.
            MarketingMessages.Reset(
                foodRecipeRecommendation.FoodRecipe.MarketingMessages.Select(
                    marketingMessage => new CarouselItem(marketingMessage.Title, marketingMessage.Image, marketingMessage.Text, marketingMessage.MarketingLink)));
        }

        public FastObservableCollection<CarouselItem> MarketingMessages
        {
            get => GetField<FastObservableCollection<CarouselItem>>();
            set => SetField(value);
        }

        public FoodRecipeRecommendation RecipeRecommendation
        {
            get => GetField<FoodRecipeRecommendation>();
            set => SetField(value);
        }

        public bool ShowWeightExplanation
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public WeightExplanationOptions WeightExplanationOptions
        {
            get => GetField<WeightExplanationOptions>();
            set => SetField(value);
        }

        public List<SegmentDefinition> AgeExplanationSegments
        {
            get => GetField<List<SegmentDefinition>>();
            set => SetField(value);
        }

        public string PreviouslyFed
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public bool ShowPreviouslyFed
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ICommand BuyNowCommand { get; }
        public ICommand BuyOtherCommand { get; }

        private void SetAgeExplanation(Dog dog, FoodRecipeRecommendation foodRecommendation)
        {
            // The empty default remains for any life stage other than Puppy, Adult or Senior,
            // which leaves AgeExplanationSegments empty.
            IEnumerable<SegmentDefinition> definitions = new List<SegmentDefinition>();

            switch (foodRecommendation.Info.LifeStage)
            {
                case LifeStage.Puppy:
                    // In every case a male dog gets the male template and any other gender value
                    // gets the female one; puppies get AdultFromMonths as the number.
                    definitions = _segmentDefinitionParser.Parse(
                        dog.Gender == Common.Enums.Gender.Male ? FoodResources.FoodRecipeInfoPageAgeExplanationPuppyMale : FoodResources.FoodRecipeInfoPageAgeExplanationPuppyFemale,
                        Dog.Name,
                        foodRecommendation.Info.AdultFromMonths);
                    break;
                case LifeStage.Adult:
                    // Plural means any value other than 1, so zero counts as plural: 2 years 0
                    // months takes the plural-year, plural-month template.
                    bool yearIsPlural = foodRecommendation.Info.Age.Years != 1;
                    bool monthIsPlural = foodRecommendation.Info.Age.Months != 1;
                    if (yearIsPlural && monthIsPlural)
                    {
                        definitions = _segmentDefinitionParser.Parse(
                            dog.Gender == Common.Enums.Gender.Male ? FoodResources.FoodRecipeInfoPageAgeExplanationAdultPluralYearPluralMonthMale : FoodResources.FoodRecipeInfoPageAgeExplanationAdultPluralYearPluralMonthFemale,
                            Dog.Name, foodRecommendation.Info.Age.Years, foodRecommendation.Info.Age.Months);
                    }
                    else if (yearIsPlural && !monthIsPlural)
                    {
                        // Singular-month templates receive only the plural count; for 3 years 1
                        // month the arguments are the name and 3.
                        definitions = _segmentDefinitionParser.Parse(
                            dog.Gender == Common.Enums.Gender.Male ? FoodResources.FoodRecipeInfoPageAgeExplanationAdultPluralYearSingularMonthMale : FoodResources.FoodRecipeInfoPageAgeExplanationAdultPluralYearSingularMonthFemale,
                            Dog.Name, foodRecommendation.Info.Age.Years);
                    }
                    else if (!yearIsPlural && monthIsPlural)
                    {
                        // For 1 year 5 months the arguments are the name and 5.
                        definitions = _segmentDefinitionParser.Parse(
                            dog.Gender == Common.Enums.Gender.Male ? FoodResources.FoodRecipeInfoPageAgeExplanationAdultSingularYearPluralMonthMale : FoodResources.FoodRecipeInfoPageAgeExplanationAdultSingularYearPluralMonthFemale,
                            Dog.Name, foodRecommendation.Info.Age.Months);
                    }
                    else
                    {
                        // With exactly 1 year and 1 month, only the name is passed.
                        definitions = _segmentDefinitionParser.Parse(
                            dog.Gender == Common.Enums.Gender.Male ? FoodResources.FoodRecipeInfoPageAgeExplanationAdultSingularYearSingularMonthMale : FoodResources.FoodRecipeInfoPageAgeExplanationAdultSingularYearSingularMonthFemale,
                            Dog.Name);
                    }
                    break;
                case LifeStage.Senior:
                    // Seniors get SeniorFromYears as the number argument.
                    definitions = _segmentDefinitionParser.Parse(
                        dog.Gender == Common.Enums.Gender.Male ? FoodResources.FoodRecipeInfoPageAgeExplanationSeniorMale : FoodResources.FoodRecipeInfoPageAgeExplanationSeniorFemale,
                        Dog.Name, foodRecommendation.Info.SeniorFromYears);
                    break;
            }

            // The parsed definitions are copied into a List for the property.
            AgeExplanationSegments = definitions.ToList();
        }
    }
}
