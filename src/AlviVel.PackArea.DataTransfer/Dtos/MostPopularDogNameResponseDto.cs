/*
 * Dog name popularity response with the most popular names, the user's dog names not among them,
 * and a PopulationCount.
 */
using System.Collections.Generic;

namespace AlviVel.PackArea.DataTransfer.Dtos
{
    public class MostPopularDogNameResponseDto : PackResponseDto
    {
        public List<MostPopularDogNameDto> MostPopularDogNames { set; get; }
        public List<MostPopularDogNameDto> UsersDogsNotInMostPopular { set; get; }
        public int PopulationCount { set; get; }
    }
}
