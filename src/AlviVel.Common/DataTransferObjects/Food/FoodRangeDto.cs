/*
 * Data holder for a food range: an Id, plus a name and a purchase link, both marked NotNull.
 */
using System;

using NullGuard;

namespace AlviVel.Common.DataTransferObjects.Food
{
    public class FoodRangeDto
    {
        public Guid Id { get; set; }

        [NotNull]
        public string Name { get; set; }

        [NotNull]
        public string PurchaseLink { get; set; }
    }
}
