/*
 * Result of processing fetch uploads: per-dog processed fetches and low-battery notices, each list
 * nullable.
 */
using System.Collections.Generic;
using NullGuard;

namespace AlviVel.Activity.AppService.DataTransfer.Dtos
{
    public class ProcessedFetchDataDto
    {
        [AllowNull] public List<ProcessedFetchDto> Fetches { get; set; }
        
        [AllowNull] public List<LowBatteryDto> LowBatteries { get; set; }
    }
}
