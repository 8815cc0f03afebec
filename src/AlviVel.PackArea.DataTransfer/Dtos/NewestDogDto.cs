using AlviVel.Common.Time;

namespace AlviVel.PackArea.DataTransfer.Dtos
{
    /// <summary>
    /// One recently joined dog in the newest dogs response.
    /// </summary>
    public class NewestDogDto
    {
        public string Name { set; get; }
        public string ImageUrl { set; get; }
        public string Breed { set; get; }
        /// <summary>
        /// When the dog joined; shown relative to the response's QueryTime.
        /// </summary>
        public UtcTime CreatedAt { set; get; }
    }
}
