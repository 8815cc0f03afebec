/*
 * Something that can be awarded, exposing its target as a runtime-typed object.
 */
using AlviVel.Common.Typing;

namespace AlviVel.Common.Domain
{
    public interface IAwardable
    {
        RuntimeTypedObject Target { get; }
    }
}
