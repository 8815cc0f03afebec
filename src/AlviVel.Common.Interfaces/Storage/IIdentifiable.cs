/*
 * Declares a Guid identifier, which the readable repository contracts use as their lookup key.
 */
using System;

namespace AlviVel.Common.Interfaces.Storage
{
    public interface IIdentifiable
    {
        Guid Id { get; }
    }
}
