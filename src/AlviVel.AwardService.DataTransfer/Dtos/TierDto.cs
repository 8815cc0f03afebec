/*
 * Describes a tier by colour, Id, Name, DogTierName, integer Threshold and ImageSource.
 */
using System;

namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class TierDto
    {
        public ColourRGB ColourRGB { get; set; }
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string DogTierName { get; set; }

        public int Threshold { get; set; }

        public string ImageSource { get; set; }
    }
}
