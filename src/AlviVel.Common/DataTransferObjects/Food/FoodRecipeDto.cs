/*
 * Data holder for one food recipe, with its range, marketing messages and energy density.
 */
using System;
using System.Collections.Generic;

using NullGuard;

namespace AlviVel.Common.DataTransferObjects.Food
{
    public class FoodRecipeDto
    {
        public Guid Id { get; set; }

        [NotNull]
        public string Name { get; set; }

        [NotNull]
        public string Logo { get; set; }

        /// <summary>
        /// Joins the range name and the recipe name with a space; for example, "A" and "B" give "A
        /// B". It reads FoodRange.Name, so FoodRange must be set first.
        /// </summary>
        public string BinomialName => FoodRange.Name + " " + Name;

        /// <summary>
        /// The retail URL for this Recipe
        /// </summary>
        [NotNull]
        public string PurchaseLink { get; set; }

        public int EnergyDensity { get; set; }

        /// <summary>
        /// Divides EnergyDensity by 1000 and rounds to three places; for example, 3650 gives 3.65.
        /// </summary>
        public double EnergyDensityKCalPerGram => Math.Round(EnergyDensity / 1000.0, 3);

        public FoodRangeDto FoodRange { get; set; }

        public List<MarketingMessage> MarketingMessages { get; set; }
    }
}
