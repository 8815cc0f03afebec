/*
 * Drives the newest-dogs statistics panel. The fetched response becomes item view models with a
 * relative join-time text, and the first item is highlighted. Touch handlers move the highlight
 * and suppress the side menu while a dog is held. FingerOn and FingerOff send side-menu messages
 * through the messenger. Reset returns the panel to its first dog with no item touched and the
 * side menu restored. HighlightedRecentDog and the items' HasFingerOn flags are kept in step by
 * FingerOn and Reset.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Services.Languages;
using AlviVel.Mobile.UI.Services.Pack;
using AlviVel.PackArea.DataTransfer.Dtos;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.NewestDogs
{
    public class NewestDogPanelViewModel : StatisticsPanelViewModel<NewestDogResponseDto>, INewestDogPanelViewModel, IResettableStatisticsPanel
    {
        private readonly IStatisticsCache _statisticsCache;
        private readonly INaturalLanguageService _naturalLanguageService;
        private readonly IMessenger _messenger;
        public NewestDogPanelViewModel(IStatisticsCache statisticsCache, INaturalLanguageService naturalLanguageService, IMessenger messenger)
        {
            _statisticsCache = statisticsCache;
            _naturalLanguageService = naturalLanguageService;
            _messenger = messenger;
        }

        protected override Task<Result<NewestDogResponseDto>> GetRequiredData() => _statisticsCache.GetNewestDogs();

        public NewestDogItemViewModel HighlightedRecentDog { get => GetField<NewestDogItemViewModel>(); private set => SetField<NewestDogItemViewModel>(value); }

        public List<NewestDogItemViewModel> MostRecentDogs { get => GetField<List<NewestDogItemViewModel>>(); private set => SetField<List<NewestDogItemViewModel>>(value); }

        public bool IsPanning { get => GetField<bool>(); set => SetField<bool>(value); }

        /// <summary>
        /// When the response has no NewestDogs list, MostRecentDogs keeps its previous value and
        /// the highlight is taken from that. If there was never a list, the highlight becomes null.
        /// </summary>
        protected override Task Initialise(NewestDogResponseDto input)
        {
            if (input.NewestDogs != null)
            {
                MostRecentDogs = input.NewestDogs.Select(individualNewestDog => new NewestDogItemViewModel(individualNewestDog.Name,
                                                                                                            individualNewestDog.ImageUrl,
                                                                                                            individualNewestDog.Breed,
                                                                                                            GenerateJoinTimeString(individualNewestDog, input.QueryTime))).ToList();
            }
            HighlightedRecentDog = MostRecentDogs?.FirstOrDefault();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Measures the age against the response's QueryTime, not the device clock. It passes a
        /// just-now text plus singular and plural resource pairs for minutes, hours and days, and
        /// the language service chooses the unit and form.
        /// </summary>
        private string GenerateJoinTimeString(NewestDogDto newestDog, Common.Time.UtcTime utcQueryTime) =>
            _naturalLanguageService.ForTimeSince(
                newestDog.CreatedAt,
                utcQueryTime,
                PackResources.StatisticsNewestDogsTimeSinceJustNow,
                new NaturalPluralityPair(PackResources.StatisticsNewestDogsTimeSinceJoinedMinute, PackResources.StatisticsNewestDogsTimeSinceJoinedMinutes),
                new NaturalPluralityPair(PackResources.StatisticsNewestDogsTimeSinceJoinedHour, PackResources.StatisticsNewestDogsTimeSinceJoinedHours),
                new NaturalPluralityPair(PackResources.StatisticsNewestDogsTimeSinceJoinedDay, PackResources.StatisticsNewestDogsTimeSinceJoinedDays));

        /// <summary>
        /// The side menu is suppressed and IsPanning set before the highlight moves to the touched
        /// item.
        /// </summary>
        public void FingerOn(NewestDogItemViewModel newestDogItem)
        {
            _messenger.Send(new SideMenuMessage(SideMenuMessage.Status.NoSideMenu));
            IsPanning = true;
            HighlightedRecentDog = newestDogItem;
            // Clears every other flagged item, so afterwards only the newly touched item carries
            // HasFingerOn.
            foreach (var nonHighlighed in MostRecentDogs.Where(d => d.HasFingerOn && d != HighlightedRecentDog))
                nonHighlighed.HasFingerOn = false;
            HighlightedRecentDog.HasFingerOn = true;
        }

        /// <summary>
        /// Restores the side menu only. IsPanning, the highlight and the items' flags stay as
        /// FingerOn left them until Reset.
        /// </summary>
        public void FingerOff() => _messenger.Send(new SideMenuMessage(SideMenuMessage.Status.RestoreSideMenu));

        public void Reset()
        {
            // A null or empty list leaves everything untouched, and in that case no side-menu
            // message is sent either.
            if (MostRecentDogs?.Any() != true)
                return;
            HighlightedRecentDog = MostRecentDogs.FirstOrDefault();
            IsPanning = false;
            // Clears every item's flag, the first one included, so after a reset the first dog is
            // highlighted but not marked as touched.
            foreach (var nonHighlighed in MostRecentDogs)
                nonHighlighed.HasFingerOn = false;
            FingerOff();
        }
    }
}
