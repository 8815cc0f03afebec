/*
 * Builds a sample food recipe DTO with a food range and two marketing messages, so tests have a
 * fully populated recipe.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.DataTransferObjects;
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.DataTransfer.Food
{
    public static class FoodRecipeDtoFactory {
        /// <summary>
        /// Each read makes a new DTO, and the recipe and its food range get new Guids every time,
        /// so two reads never share an Id. The energy density, names, links and image paths are
        /// fixed literals.
        /// </summary>
        public static FoodRecipeDto Default =>
            new FoodRecipeDto {
                    Id=Guid.NewGuid(),
                    Logo="Food/Image.png",
                    Name="FoodName",
                    PurchaseLink = "https://www.shop.example/food/food1",
                    EnergyDensity = 3956,
                    FoodRange = new FoodRangeDto {
                        Id= Guid.NewGuid(),
                        Name= "FoodRangeName",
                        PurchaseLink = "https://www.shop.example/food"
                    },
                    MarketingMessages = new List<MarketingMessage>
                    {
                        new MarketingMessage()
                        {
                            // The message with DisplayOrder 2 comes first in the list. Code that
                            // sorts by DisplayOrder therefore sees a different order than the list
                            // order. Only message 1 carries a marketing link; message 2 has
                            // Nothing.
                            Title = "Marketing Title 2",
                            Image = "Food/MarketingTwo.png",
                            Text = "Marketing Text 2",
                            DisplayOrder = 2,
                            MarketingLink = Maybe<string>.Nothing,
                        },
                        new MarketingMessage()
                        {
                            Title = "Marketing Title 1",
                            Image = "Food/MarketingOne.png",
                            Text = "Marketing Text 1",
                            DisplayOrder = 1,
                            MarketingLink = MaybeConversions.ToMaybe("https://www.shop.example/shop/")
                        }
                    }
                    };
        }
}
