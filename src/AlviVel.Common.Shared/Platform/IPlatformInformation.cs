/*
 * Contract exposing an operating-system identity as an OSPlatform value.
 */
using System.Runtime.InteropServices;

namespace AlviVel.Common.Shared.Platform
{
    public interface IPlatformInformation
    {
        OSPlatform Platform { get; }
    }
}
