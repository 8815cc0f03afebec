using System;

namespace AlviVel.PackArea.DataTransfer.Dtos
{
    /// <summary>
    /// One name entry in the popular names response, with its count and its share of the
    /// population.
    /// </summary>
    public class MostPopularDogNameDto
    {
        /// <summary>
        /// The most popular dog name.
        /// </summary>
        public String DogName { set; get; }
        /// <summary>
        /// The population count of the dog name.
        /// </summary>
        public int Count { set; get; }
        /// <summary>
        /// The percentage of users that own the dog name.
        /// </summary>
        public Double Percentage { set; get; }
        /// <summary>
        /// boolean value for whether this is the user's dog name.
        /// </summary>
        public bool IsUsersDog { set; get; }
    }
}
