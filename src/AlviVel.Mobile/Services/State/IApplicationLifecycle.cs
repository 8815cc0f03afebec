using System;


namespace AlviVel.Mobile.Services.State
{
  /// <summary>
  /// Sleep is value 0, so an unset status reads as Sleep.
  /// </summary>
  public enum FormsApplicationLifecycleStatus
  {
    Sleep,
    Started,
    Resumed
  }
  
  
  /// <summary>
  /// Represents a service that can inform the rest of the app when the app is in full foreground.
  /// </summary>
  public interface IApplicationLifecycle
  {
    bool Foregrounded { get; }
  }
  
  
  

  /// <summary>
  /// The reasons to break out of this is:
  /// - So we could mock the state
  /// - So we could change the implementation
  /// </summary>
  public interface IApplicationState
  {
    bool VerifyMagicCode { get; set; }

    int SchemaVersion { get; set; }

    bool UpgradePreviouslyCompleted { get; set; }

    bool IsUpgradingFromV1 ();

    Guid LegacyUserId { get; set; }

    Guid AuthId { get; set; }

    Guid UserId { get; set; }

    string Email { get; set; }

    bool TermsOfUseAgreedTo { get; set; }

    /// <summary>
    /// In legacy sense, this is whether the app had finished
    /// opening for the first time.
    /// </summary>
    bool PrivacyPolicyUnderstood { get; set; }

    Guid SelectedDogId { get; set; }

    bool HasUserId { get; }

    bool HasNoAuthToken { get; }

    string OAuthAccessToken { get; set; }

    /// <summary>
    /// The expiry is kept as UTC, independent of the device time zone.
    /// </summary>
    Common.Time.UtcTime OAuthAccessTokenExpiry { get; set; }

    string OAuthRefreshToken { get; set; }


    /// <summary>
    /// Clear resets all state, while ClearAuthOnly limits the reset to sign-in values.
    /// </summary>
    void Clear ();

		void ClearAuthOnly();
		

    bool DayViewIsVisible { get; set; }

    bool WeightDetailViewIsVisible { get; set; }
    
    bool BadgeDetailViewIsVisible {get; set;}

    bool MarketingConsentComplete { get; set; }

    /// <summary>
    /// Activity and step-block uploads each keep their own last upload time.
    /// </summary>
    Common.Time.UtcTime LastActivityUpload { get; set; }

    Common.Time.UtcTime LastStepBlocksUpload { get; set; }

    bool IsOnboarding { get; set; }

		string LegacyEmailAddress { get; set; }

		string LegacyFirstName { get; set; }

		string LegacyLastName { get; set; }

    // used to diff time changes
    Common.Time.Date CurrentViewedDetailDate { get; set; }

    /// <summary>
    /// HasDogs is stored rather than derived from SelectedDogId, so the two are set separately.
    /// </summary>
    bool HasDogs { get; set; }

    bool IsBodyConditionInIdealWeightFlow { get; set; }
  }
  
  
  /// <summary>
  /// Represents a service (currently FormsApplication) that keeps track of the state of the Xamarin.Forms
  /// application.
  /// </summary>
  public interface IFormsApplicationLifecycle
  {
    /// <summary>
    /// Raised as the Forms application changes lifecycle status.
    /// </summary>
    event EventHandler<FormsApplicationLifecycleEventArgs> ApplicationLifecycleStatusChanged;
  }


  public interface IAlviVelApplicationLifecycle
  {
    bool CurrentUserCanUpload { get; }
  }

}
