/*
 * Drives the points-calculation screen after a fetch. Init stores the dog and a transient window
 * that will hold the awarded points, picks a weighted random starting animation and sets the
 * "calculating" texts. When the starting animation finishes, the command reads the window's
 * current state. If it holds a value, the screen shows positive or zero points in the overlay and
 * starts the base class's three-second auto-close. If it holds nothing, the screen switches to an
 * error title, turns off auto-close and logs a membership lookup. Init must run before the
 * command, because the command reads the window and Dog that Init sets.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Async;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Utilities.Probability;
using AlviVel.Mobile.Utilities.TransientWindow;
using AlviVel.Common.Domain.Life;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Fetch
{
    public class PointsCalculationViewModel : PostFetchViewModel
    {
        readonly IProbabilityPicker<string> _probabilityPairPicker;

        readonly IDomainSdkPart _domainSdkPart;

        readonly ILogger _logger;

        /// <summary>
        /// StartAutoCloseProcedure waits this many milliseconds, three seconds, before it pops the
        /// modal.
        /// </summary>
        protected override Maybe<int> MillisecondsToWaitBeforeSelfClosing => 3000.ToMaybe();

        /// <summary>
        /// Cleared in Init so that points from an earlier run do not carry over.
        /// </summary>
        Maybe<int> RecievedNumberOfPointsWhileAnimating { get; set; } = Maybe<int>.Nothing;

        /// <summary>
        /// Assigned only in Init and read when the starting animation completes.
        /// </summary>
        ITransientWindow<Maybe<int>> TransientWindowOfPointsAwarded;

        public PointsCalculationViewModel(IModalService modalService,
                                            IProbabilityPicker<string> probabilityPairPicker,
                                            ILogger logger,
                                            IValvoLiodk sdk,
                                            IOpenUrlService openUrlService) : base(modalService, openUrlService, logger)
        {
            _probabilityPairPicker = probabilityPairPicker;

            _domainSdkPart = sdk.Domain;
            _logger = logger;

            StartingAnimationCompleteCommand = new BaseCommand(ExecuteStartingAnimationCompleteCommand);
        }

        void SetTheStartingAnimation()
        {
            // The three options carry weights 0.90, 0.09 and 0.01, which sum to 1, so the first
            // animation is the usual choice and the third the rarest.
            AnimationSource = _probabilityPairPicker.PickOneFromTheSet(
            new PossibleOption<string>(probability: 0.90, value: "lottie_calculating_points_a.json"),
            new PossibleOption<string>(probability: 0.09, value: "lottie_calculating_points_b.json"),
            new PossibleOption<string>(probability: 0.01, value: "lottie_calculating_points_c.json")
                );

            AnimationPlayState = true;
        }

        public Task Init(Dog dog, ITransientWindow<Maybe<int>> transientWindowOfPointsAwarded)
        {
            TransientWindowOfPointsAwarded = transientWindowOfPointsAwarded;

            this.Dog = dog;

            // While calculating, the overlay stays hidden; it is shown only once a points value
            // has been read.
            this.ShowFetchOverlay = false;
            this.WillAutoClose = true;

            SetTheStartingAnimation();

            ResetCalculationInterimState();

            this.TitleResource = MonitorResources.FetchPageCalculatingPoints;
            this.BottomButtonText = MonitorResources.FetchPageSkipCalculationButtonText;

            return Task.CompletedTask;
        }

        void ResetCalculationInterimState()
        {
            RecievedNumberOfPointsWhileAnimating = Maybe<int>.Nothing;
        }

        public ICommand StartingAnimationCompleteCommand { get; set; }

        async Task ExecuteStartingAnimationCompleteCommand(object obj)
        {
            // The window is read once, at the moment the animation ends; points that arrive later
            // are not picked up by this command.
            RecievedNumberOfPointsWhileAnimating = TransientWindowOfPointsAwarded.StateRightNow;

            if (RecievedNumberOfPointsWhileAnimating.HasValue)
            {
                var pointsEarned = RecievedNumberOfPointsWhileAnimating.Value;

                // Only counts above zero count as positive; zero or a negative count takes the
                // no-points path. For example, 12 shows "12" with the good-news title, while 0
                // shows "0" with the no-points title.
                if (pointsEarned > 0)
                {
                    ShowPositivePoints(RecievedNumberOfPointsWhileAnimating.Value);
                    PointsCalculationCompletionState = PointsCalculationCompletionState.MemberWithPoints;
                }
                else
                {
                    ShowZeroPoints();
                    PointsCalculationCompletionState = PointsCalculationCompletionState.MemberNoPoints;
                }

                ShowFetchOverlay = true;
                WillAutoClose = true;

                // Starts the three-second delay that pops the modal.
                await StartAutoCloseProcedure();
            }
            else
            {
                this.TitleResource = MonitorResources.FetchPageOopsTitle;
                this.BottomButtonText = CommonResources.NavigationClose;

                this.PointsCalculationCompletionState = PointsCalculationCompletionState.MemberError;

                // In the error case the screen stays open until the user presses the button.
                WillAutoClose = false;

                // The membership result is not used for display; it is only logged, together with
                // the dog's Id.
                var maybeMembership = await _domainSdkPart.Get<WebMembership>(Dog.Id);

                _logger.Log(LogEntry.Error(nameof(PointsCalculationViewModel), LogData.Create("Points Could Not Be Shown/Calculated",
                    maybeMembership,
                    Dog.Id
                    )));
            }

            // This line runs on both branches, so after the command the button always reads Close,
            // replacing the skip text set in Init.
            this.BottomButtonText = CommonResources.NavigationClose;
        }

        void ShowZeroPoints()
        {
            FetchOverayDisplayedPoints = 0.ToString();

            this.TitleResource = MonitorResources.FetchPageNoPointsAwardedTitle;
            this.BottomButtonText = CommonResources.NavigationClose;
        }

        void ShowPositivePoints(int numberOfPoints)
        {
            FetchOverayDisplayedPoints = numberOfPoints.ToString();

            this.TitleResource = MonitorResources.FetchPageGoodNews;
            this.BottomButtonText = CommonResources.NavigationClose;
        }

        public Dog Dog
        {
            get;
            set;
        }

        public string FetchOverayDisplayedPoints
        {
            get => this.GetField<string>();
            set => this.SetField(value);
        }

        public bool WillAutoClose
        {
            get => this.GetField<bool>();
            set => this.SetField(value);
        }

        public PointsCalculationCompletionState PointsCalculationCompletionState
        {
            get => this.GetField<PointsCalculationCompletionState>();
            set
            {
                // The three Member flags have no stored fields of their own, so a change
                // notification is raised for each one whenever the state changes.
                SetField(value);

                OnPropertyChanged(nameof(MemberWithPoints));
                OnPropertyChanged(nameof(MemberNoPoints));
                OnPropertyChanged(nameof(MemberError));
            }
        }

        public bool MemberWithPoints => PointsCalculationCompletionState == PointsCalculationCompletionState.MemberWithPoints;

        public bool MemberNoPoints => PointsCalculationCompletionState == PointsCalculationCompletionState.MemberNoPoints;

        public bool MemberError => PointsCalculationCompletionState == PointsCalculationCompletionState.MemberError;
    }
}
