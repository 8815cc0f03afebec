/*
 * Wraps NewestDogDto items together with the inherited query time and record count.
 */
using AlviVel.Common.Time;
using System.Collections.Generic;

namespace AlviVel.PackArea.DataTransfer.Dtos
{
    public class NewestDogResponseDto : PackResponseDto
    {
        public List<NewestDogDto> NewestDogs { set; get; }
    }
}
