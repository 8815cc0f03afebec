using System;
using System.Resources;

using AlviVel.Common.Time;

using AlviVel.Mobile.Models;

using Xamarin.Forms;


namespace AlviVel.Mobile.Services.Messages
{
  /// <summary>
  /// Represents the various categories the motivational
  /// messages can be in. These represent the possible 5 statuses
  /// that can be displayed back to the user.
  /// </summary>
  public enum MotivationalMessageCategory
  {
    /// <summary>
    /// Default is value 0, so an unset category reads as Default.
    /// </summary>
    Default,
    ActivityUnder,
    ActivityNearly,
    ActivityOptimal,
    ActivityOver
  }


  public struct MotivationalMessageKeys
  {
    public struct Activity
    {
      /// <summary>
      /// Each key is this prefix plus the member's own name, so EarlyUnder gives
      /// "MotivationalResources.EarlyUnder". Renaming a member changes its key.
      /// </summary>
      private const string Base = "MotivationalResources.";


      /// <summary>
      /// Optimal and over share one key for any time of day.
      /// </summary>
      public const string AnyOptimal = Base + nameof(AnyOptimal);
      public const string AnyOver = Base + nameof(AnyOver);

      /// <summary>
      /// Under and nearly each have a key per period: Early, Afternoon, Evening and Past.
      /// </summary>
      public const string EarlyUnder = Base + nameof(EarlyUnder);
      public const string EarlyNearly = Base + nameof(EarlyNearly);

      public const string AfternoonUnder = Base + nameof(AfternoonUnder);
      public const string AfternoonNearly = Base + nameof(AfternoonNearly);

      public const string EveningUnder = Base + nameof(EveningUnder);
      public const string EveningNearly = Base + nameof(EveningNearly);

      public const string PastUnder = Base + nameof(PastUnder);
      public const string PastNearly = Base + nameof(PastNearly);
    }
  }


  public interface IMotivaltionalMessages
  {
    /// <summary>
    /// Returns a new message category based on the statistics of the provided ActivityDay.
    /// </summary>
    MotivationalMessageCategory GetMessageCategory(ActivityDay day);


    /// <summary>
    /// Returns the message for the provided categoryCategory. Guesses the status based on the provided day and the time it is.
    /// </summary>
    string GetMessage(ActivityDay day, TimeZoneInfo timeZoneinfo, MotivationalMessageCategory messageCategoryCategory);
  }
}
