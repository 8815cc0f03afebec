/*
 * Wraps one food recommendation so it can be kept as an audit entry; the property rejects null
 * assignments.
 */
using System;
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Common.Domain;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.FoodAudit
{
    [TypeQualifierAlias("FoodResponseAudit")]
    public class FoodResponseAudit
    {
        private FoodRecommendationDto _foodRecommendationDto;

        /// <summary>
        /// A new instance holds null here until the setter is first called; after that the value
        /// can never be null again.
        /// </summary>
        public FoodRecommendationDto FoodRecommendationDto
        {
            get => _foodRecommendationDto;
            set => _foodRecommendationDto = value ?? throw new ArgumentNullException(nameof(value));
        }
    }
}
