using System.Collections.Generic;
using NullGuard;

namespace AlviVel.ActivityService.DataTransfer.Dtos
{
    public class FetchDataDto
    {
        /// <summary>
        /// Null is allowed so an empty upload still deserialises.
        /// </summary>
        [AllowNull] public List<FetchDto> Fetches { get; set; }
    }
}
