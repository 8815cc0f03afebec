/*
 * Breed popularity response with the most popular breeds, the user's breeds not among them, and a
 * PopulationCount.
 */
using System.Collections.Generic;

namespace AlviVel.PackArea.DataTransfer.Dtos
{
    public class MostPopularDogBreedsResponseDto : PackResponseDto
    {
        public List<MostPopularDogBreedsDto> MostPopularDogBreedsDtos { set; get; }
        public List<MostPopularDogBreedsDto> UserBreedNotInMostPopular { set; get; }
        public int PopulationCount { set; get; }
    }
}
