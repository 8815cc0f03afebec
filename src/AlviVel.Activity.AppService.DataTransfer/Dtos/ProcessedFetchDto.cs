/*
 * Holds one dog's processed output from a fetch: step blocks and legacy activity blocks, with
 * either list allowed to be null.
 */
using System;
using System.Collections.Generic;
using NullGuard;
using AlviVel.Common.Legacy.DTO;

namespace AlviVel.Activity.AppService.DataTransfer.Dtos
{
    public class ProcessedFetchDto
    {
        public Guid DogId { get; set; }
        
        [AllowNull] public List<StepBlockDto> StepBlocks { get; set; }
        
        [AllowNull] public List<ActivityBlock> ActivityBlocks { get; set; }
        
    }
}
