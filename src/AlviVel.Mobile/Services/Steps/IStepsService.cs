using System;
using System.Threading.Tasks;



namespace AlviVel.Mobile.Services.Steps
{
  /// <summary>
  /// The bool result reports the outcome of refreshing one dog's local steps.
  /// </summary>
  public interface IStepsService
  {
    /// <summary>
    /// Directly use the dog Api
    /// </summary>
    Task<bool> UpdateLocalStepsData (Guid dogId);
  }
}
