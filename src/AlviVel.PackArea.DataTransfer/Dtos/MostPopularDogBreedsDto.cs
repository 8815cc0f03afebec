using System;

namespace AlviVel.PackArea.DataTransfer.Dtos
{
    /// <summary>
    /// One breed entry in the popular breeds response, with its count and its share of the
    /// population.
    /// </summary>
    public class MostPopularDogBreedsDto
    {
        /// <summary>
        /// The most popular dog breed.
        /// </summary>
        public String DogBreedName { set; get; }
        /// <summary>
        /// The population count of the dog breed.
        /// </summary>
        public int Count { set; get; }
        /// <summary>
        /// The percentage of users that own the dog breed.
        /// </summary>
        public Double Percentage { set; get; }
        /// <summary>
        /// boolean value for whether this is the user's dog breed.
        /// </summary>
        public bool IsUsersDog { set; get; }
    }
}
