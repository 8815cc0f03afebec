/*
 * Event data for a points update, holding the number of points awarded and the dog's ID, both
 * fixed at construction.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;

namespace AlviVel.Common.Awards.Awards
{
    public class PointsCalculationEventArgs : EventArgs
    {
        public PointsCalculationEventArgs(int numberOfAwardedPoints, Id<Dog> dogId)
        {
            AwardedPoints = numberOfAwardedPoints;
            DogId = dogId;
        }

        public int AwardedPoints { get; }

        public Id<Dog> DogId { get; }
    }
}
