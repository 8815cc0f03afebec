/*
 * Sync response with a success flag; the generic form adds a read-only list of data.
 */
using System.Collections.Generic;

namespace AlviVel.Common.DataSync.Responses
{
    public interface IResponse
    {
        bool Success { get; }
    }

    public interface IResponse<out T> : IResponse
    {
        IReadOnlyList<T> Data { get; }
    }
}
