/*
 * Declares the shared contracts and option sets that the mobile UI's view models and views code
 * against. The interfaces fix Init or Initialise entry points that hand an implementation its dog,
 * user, policy, quote or parent page model in one call. They also fix the bindable properties and
 * commands that a view reads. The enums name discrete states and display choices. None of them
 * sets explicit values, so each member is numbered from zero and the first member is the type's
 * default. No behaviour lives here, so every implementation supplies its own.
 */
namespace AlviVel.Mobile.UI.ViewModels.Insurance.MainTab
{
    public interface IQuotePackageViewModel
    {
        /// <summary>
        /// Init takes everything the quote view model needs in a single call: the dog, the owning
        /// page model, the successful package and the rating factors to display. The three flags
        /// below are settable through the interface, so callers holding only this contract can
        /// change them.
        /// </summary>
        void Init(AlviVel.Common.Domain.Dog dog, AlviVel.Mobile.UI.PageModels.Dogs.Insurance.QuoteResultPageModel pageModel, AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse.SuccessfulQuotePackage successfulQuotePackage, AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.DisplayableRatingFactors displayableRatingFactors);
        bool IsLearnMoreModalOpen { get; set; }
        bool IsBuyFlowOpen { get; set; }
        public bool CancelQuote { get; set; }
    }
    public interface IUnableToQuoteViewModel
    {
        void Init(AlviVel.Common.Domain.Dog dog);
    }
}
namespace AlviVel.Mobile.UI.ViewModels.Insurance.MainTab.PolicyStatus
{
    public interface INonPolicyHolderViewModel
    {
        void Init(AlviVel.Common.Domain.Dog dog, AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy.NonPolicyHolder nonPolicyHolderPolicy);
    }
    public interface IPolicyActiveViewModel
    {
        void Init(AlviVel.Common.Domain.Dog dog, AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy.Detailed.ActivePolicy policyStatus);
    }
    public interface IPolicyInactiveViewModel
    {
        /// <summary>
        /// The Func&lt;Task&gt; gives the implementation an awaitable callback supplied by its
        /// caller. It can run that caller's work without holding a reference to the caller's type.
        /// </summary>
        void Init(AlviVel.Common.Domain.Dog dog, AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy.Detailed.InactivePolicy policyEnded, System.Func<System.Threading.Tasks.Task> loadParent);
    }
    public interface ITechnicalProblemViewModel
    {
        void Init(AlviVel.Common.Domain.Dog dog, AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy.TechnicalError technicalError);
    }
}
namespace AlviVel.Mobile.UI.ViewModels.Location.Walks
{
    public interface IWalksPanelViewModel
    {
        /// <summary>
        /// The monitor arrives wrapped in Maybe, so a dog without one is passed as an empty value.
        /// The time zone travels with the dog id, so the implementation does not have to look it
        /// up.
        /// </summary>
        System.Threading.Tasks.Task LoadWalksPanel(System.Guid dogId, System.TimeZoneInfo dogsTimeZone, AlviVel.Maybe.Maybe<AlviVel.Common.Monitors.DogMonitor> dogMonitor);
        System.Windows.Input.ICommand RemainingItemsThresholdCommand { get; }
        bool ShowAdvert { get; }
        bool CanRecord { get; }
        bool ShowWalksSoon { get; }
        /// <summary>
        /// Months is a FastObservableCollection, so a bound view sees items added to it.
        /// LoadingMoreMonths is separate from WalksLoadingState, which lets paging be reported
        /// apart from the first load.
        /// </summary>
        AlviVel.Mobile.Utilities.Utilities.FastObservableCollection<MonthOfWalksViewModel> Months { get; }
        AlviVel.Mobile.UI.Services.State.LoadingState WalksLoadingState { get; }
        bool LoadingMoreMonths { get; }
        System.Windows.Input.ICommand OpenRecordWalksAdvertCommand { get; }
    }
}
namespace AlviVel.Mobile.UI.ViewModels.Points
{
    public interface IShareReferralCode
    {
        /// <summary>
        /// Share takes the dog name and code as plain strings and returns a Task, so callers can
        /// await the share action.
        /// </summary>
        System.Threading.Tasks.Task Share(string dogName, string referralCode);
    }
}
namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    /// <summary>
    /// NoFirstTime is value 0, so it is what an unassigned field of this type holds.
    /// </summary>
    public enum GuardComponentSelection
    {
        NoFirstTime,
        YesPreviouslyAdded,
        YesSomeoneElse
    }
}
namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public interface IProfilePanelViewModel
    {
        System.Threading.Tasks.Task Initialise(AlviVel.Mobile.Models.Dog dog, AlviVel.Mobile.UI.PageModels.Dogs.Header.DogProfilePageModel dogProfilePageModel);
        void OnAppearing();
    }
    public interface ISignalRConnectedPanel
    {
        System.Threading.Tasks.Task Unsubscribe();
    }
}
namespace AlviVel.Mobile.UI.ViewModels.Subscription.Restore
{
    /// <summary>
    /// Landing is value 0 and therefore the default state.
    /// </summary>
    public enum RestorePageState
    {
        Landing,
        Success,
        Failed
    }
}
namespace AlviVel.Mobile.UI.ViewModels.Summary
{
    public interface IResettablePanel
    {
        void ResetPanel();
    }
}
namespace AlviVel.Mobile.UI.ViewModels.Summary.Activity
{
    public enum ActivitySummaryTab
    {
        BestDay,
        AverageDay
    }
}
namespace AlviVel.Mobile.UI.ViewModels.Summary.TotalDistance
{
    /// <summary>
    /// There are seven states. Loading is 0 and is the default, followed by three distinct success
    /// stages and three failure or missing-monitor cases.
    /// </summary>
    public enum DistancePanelState
    {
        Loading,
        SucceededAwaitingReveal,
        SucceededRevealed,
        SucceededFinal,
        ServerFail,
        InvalidMonitor,
        NoMonitorAttached
    }
}
namespace AlviVel.Mobile.UI.ViewModels.UserAccount
{
    /// <summary>
    /// Extends IPersonalDetailsViewModel, so an implementation exposes both Init overloads. This
    /// one also receives a ContactDetailsViewModel parent.
    /// </summary>
    public interface IInsurancePersonalDetailsViewModel : IPersonalDetailsViewModel
    {
        System.Threading.Tasks.Task Init(AlviVel.Mobile.Models.User user, AlviVel.Mobile.UI.ViewModels.Insurance.Component.ContactDetailsViewModel parent);
    }
 public interface IPersonalDetailsViewModel
    {
        /// <summary>
        /// The result is a Maybe&lt;User&gt;, so callers must handle an empty outcome as well as a
        /// returned user.
        /// </summary>
        System.Threading.Tasks.Task<AlviVel.Maybe.Maybe<AlviVel.Mobile.Models.User>> SaveUser();
        System.Threading.Tasks.Task Init(AlviVel.Mobile.Models.User user);
        void Reset();
        System.Windows.Input.ICommand OpenExplanatoryModalCommand { get; }
        string Postcode { get; set; }
        bool HasSelectedGbCountry { get; }
        bool UserCanProceed { get; set; }
    }
}
namespace AlviVel.Mobile.UI.ViewModels.UserAccount.Panels
{
    public interface IUserPanelViewModel
    {
        System.Threading.Tasks.Task Initialise(AlviVel.Mobile.Models.User user, AlviVel.Mobile.UI.PageModels.UserAccount.UserProfilePageModel parent);
        void OnAppearing();
        bool PanelLoading { get; set; }
    }
}
namespace AlviVel.Mobile.UI.Views
{
    public interface ITouchableGraph
    {
        /// <summary>
        /// SelectedMinute is a plain int with a public setter, so both the graph and its callers
        /// can move the selection.
        /// </summary>
        int SelectedMinute { get; set; }
    }
}
namespace AlviVel.Mobile.UI.Views.Library
{
    public enum RadioGroupButtonType
    {
        Lozenge,
        Radio,
        RichRadio
    }
}
namespace AlviVel.Mobile.UI.Views.Library.Filter
{
    public enum FilterPickerMode
    {
        DisplaySheet,
        Modal
    }
}
namespace AlviVel.Mobile.UI.Views.Library.Navigation
{
    public enum NavigationButtonType
    {
        Menu,
        Back,
        Previous,
        Cancel,
        Save,
        Next
    }
    public enum RightActionCloseColour
    {
        Orange,
        White
    }
}
namespace AlviVel.Mobile.UI.Views.Library.Pages
{
    /// <summary>
    /// Complete is value 0, so default(ComponentState) is Complete, not Loading. Any initial
    /// Loading state must be set explicitly.
    /// </summary>
    public enum ComponentState
    {
        Complete,
        Loading,
        Offline,
        Failed
    }
    /// <summary>
    /// All three actions return Task, so callers can await each one before continuing.
    /// </summary>
    public interface IComponentService
    {
        System.Threading.Tasks.Task InvokePrimary();
        System.Threading.Tasks.Task InvokeSecondary();
        System.Threading.Tasks.Task InvokeCancel();
    }
}
namespace AlviVel.Mobile.UI.Views.Location.Indicators
{
    public enum ColourMode
    {
        White,
        Blue,
        Black,
        Orange
    }
    public enum LabelPosition
    {
        None,
        Bottom,
        Top
    }
}
namespace AlviVel.Mobile.UI.Views.Pack.Statistics.NewestDogs
{
    /// <summary>
    /// Each event has a matching method whose signature fits that event's EventHandler. Up, Down
    /// and Panning can therefore be attached directly as handlers for the corresponding events.
    /// </summary>
    public interface IGestureParentProxy
    {
        // Events

        event System.EventHandler<MR.Gestures.DownUpEventArgs> UpEvent;
        event System.EventHandler<MR.Gestures.DownUpEventArgs> DownEvent;
        event System.EventHandler<MR.Gestures.PanEventArgs> PanEvent;

        // Methods

        void Up(object sender, MR.Gestures.DownUpEventArgs args);
        void Down(object sender, MR.Gestures.DownUpEventArgs args);
        void Panning(object sender, MR.Gestures.PanEventArgs args);
    }
}
namespace AlviVel.Mobile.UI.Views.Shared
{
    /// <summary>
    /// Add is 0, Delete is 1, Replace is 2 and Cancel is 3. Add is the default value.
    /// </summary>
    public enum ChangeType
    {
        Add,
        Delete,
        Replace,
        Cancel
    }
}
