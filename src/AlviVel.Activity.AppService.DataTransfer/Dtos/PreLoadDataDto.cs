/*
 * Returns monitor details plus the server's current UTC time; NullGuard lets either be null.
 */
using System.Collections.Generic;
using NullGuard;
using AlviVel.Common.Time;

namespace AlviVel.Activity.AppService.DataTransfer.Dtos
{
    public class PreLoadDataDto
    {
        [AllowNull] public List<MonitorInfoDto> Monitors { get; set; }
        
        [AllowNull] public UtcTime CurrentServerTime { get; set; }
    }
}
