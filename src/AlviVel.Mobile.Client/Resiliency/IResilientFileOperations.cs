/*
 * Deletes a file; the caller also passes a fallback action.
 */
using System;

namespace AlviVel.Mobile.Client.Resiliency
{
  public interface IResilientFileOperations
  {
    void Delete(string filePath, Action fallback);
  }
}
