/*
 * Contract for deleting a file with a caller-supplied fallback action.
 */
using System;

namespace AlviVel.Common.Client.Resiliency
{
    public interface IResilientFileOperations
    {
        void Delete(string filePath, Action fallback);
    }
}
