/*
 * Holds a batch of fetch uploads sent together; NullGuard lets the list be null.
 */
using System.Collections.Generic;
using NullGuard;

namespace AlviVel.Activity.AppService.DataTransfer.Dtos
{
    public class FetchDataDto
    {
        [AllowNull] public List<FetchDto> Fetches { get; set; }
    }
}
