/*
 * Lets the user pick the dog's insurer from a list and records the choice as a new insurance
 * affiliation. Init reads the stored affiliations to choose a starting insurer, or the not-insured
 * entry if none is stored, and keeps it as the baseline for dirty checks. LoadInsurers then fills
 * the list and caches the affiliations. Picking a list item syncs SelectedInsurer and the validity
 * flags. MergeChanges writes the pick into the cache filled by LoadInsurers, so LoadInsurers must
 * run first.
 */
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.UpdateTracking;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Mobile.State;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using System;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Services.DogProfile.Insurers;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class InsuranceComponentViewModel : ProfileComponentContentBaseViewModel, IMergeProfileChanges, INotifyProfileChanges
    {
        private readonly IApplicationState _applicationState;
        private readonly IMessenger _messenger;
        private readonly IMap _mapper;
        private readonly IInsuranceObsoletionDefaulter _insuranceObsoletionDefaulter;
        private readonly IDomainSdkPart _domainSdkPart;
        /// <summary>
        /// Cached by LoadInsurers and later updated by MergeChanges.
        /// </summary>
        private Affiliations _affiliations;

        public InsuranceComponentViewModel(
            IValvoLiodk sdk, IApplicationState applicationState, IMessenger messenger, IMap mapper,
            IInsuranceObsoletionDefaulter insuranceObsoletionDefaulter)
        {
            _domainSdkPart = sdk.Domain;
            _applicationState = applicationState;
            _messenger = messenger;
            _mapper = mapper;
            _insuranceObsoletionDefaulter = insuranceObsoletionDefaulter;

            ListViewInsurers = new FastObservableCollection<ListViewItemViewModel>();
        }

        protected override async Task Init()
        {
            await base.Init();

            Maybe<Affiliations> maybeAffiliations = await _domainSdkPart.Get<Affiliations>(Dog.Id);

            if (maybeAffiliations.HasValue)
            {
                var affiliations = maybeAffiliations.Value;

                if (affiliations.Insurance.HasValue)
                {
                    // Keeps an insurer that is already set, for example one kept across a re-init,
                    // instead of overwriting it with the stored one.
                    if (SelectedInsurer == null)
                        SelectedInsurer = maybeAffiliations.Value.Insurance.Value.Affiliate;
                }
                else
                {
                    SelectedInsurer ??= affiliations.All
                            .FirstOrDefault(o => o?.Value?.Affiliate.Id == HardcodedAffiliates.NotInsured.Value.Id)?
                            .Value?
                            .Affiliate;
                }
            }

            if (SelectedInsurer != null)
            {
                // In Edit mode the user must change the insurer before the page is valid; in other
                // modes an existing selection is enough.
                IsValid = Mode != ProfileComponentMode.Edit;
                _messenger.Send(new ScrollMessage(ScrollMessage.To.ElementFocusedAndCenteredOnScreen));
            }

            // Baseline that the SelectedInsurerListItem setter compares against to decide whether
            // the dog is dirty.
            SavedInsurer = SelectedInsurer;
            PageTitle = DogsResources.DogProfileModalInsuranceTitle;
            Description = string.Format(DogsResources.DogProfileModalInsuranceDescription, Dog.Name);
            ScrollOrientation = Xamarin.Forms.ScrollOrientation.Neither;
        }

        public async Task LoadInsurers(Func<Task> onCompletion)
        {
            LoadingListItems = true;

            var maybeAffiliations = (await _domainSdkPart.Get<Affiliations>(Dog.Id));

            // When nothing is stored yet, an empty affiliation series for the mapped dog is
            // created, so MergeChanges still has a target to update.
            _affiliations = maybeAffiliations.HasValue ?
                maybeAffiliations.Value :
                new Affiliations(_mapper.MapTo<Common.Domain.Dog>(Dog), new Common.Domain.ParameterSeries.AffiliationSeries());

            ListViewInsurers.Reset(HardcodedAffiliates.Insurers
                .Where(a => !a.IsObsolete)
                .Select(insurer =>
                {
                    var isSelected = false;

                    // If the defaulter yields an insurer, only that insurer is marked selected;
                    // otherwise the current SelectedInsurer decides.
                    _insuranceObsoletionDefaulter.DefaultIfObsolete(maybeAffiliations)
                        .Match(
                            a => isSelected = a.Id == insurer.Id,
                            () => isSelected = SelectedInsurer != null && SelectedInsurer.Equals(insurer));

                    return new ListViewItemViewModel(
                        insurer.DisplayName,
                        insurer,
                        isSelected,
                        (o) => ((Affiliate)o).DisplayName);
                })
                .OrderByDescending(o => ((Affiliate)o.Item).Id == HardcodedAffiliates.NotInsured.Value.Id)
                .ThenByDescending(o => ((Affiliate)o.Item).Id == Guid.Parse("818b7c0b-bd78-4f87-b35a-37accb74d6ba")));

            if (SelectedInsurer != null)
            {
                // Matches by display text, the same key the list item setter uses, so the selected
                // row and the highlight stay in step.
                SelectedInsurerListItem = ListViewInsurers.FirstOrDefault(option => SelectedInsurer.DisplayName.Value.Equals(option.DisplayText));
            }

            LoadingListItems = false;
            onCompletion?.Invoke();
        }

        public bool LoadingListItems { get => GetField<bool>(); set => SetField(value); }
        public string Description { get => GetField<string>(); set => SetField(value); }
        public FastObservableCollection<ListViewItemViewModel> ListViewInsurers { get => GetField<FastObservableCollection<ListViewItemViewModel>>(); set => SetField(value); }
        public Affiliate SelectedInsurer
        {
            get => GetField<Affiliate>();
            set
            {
                // Also raises change for SelectedInsurerListItem so bound views refresh both.
                SetField(value, () => SelectedInsurer, () => SelectedInsurerListItem);
            }
        }

        private Affiliate SavedInsurer { get; set; }

        public ListViewItemViewModel SelectedInsurerListItem
        {
            get => GetField<ListViewItemViewModel>();
            set
            {
                SetField(value);

                // A null value is stored but does not clear the row highlights or the insurer.
                if (value == null) return;

                Affiliate affiliate = null;

                // The affiliate comes from the chosen value; if the list is empty the loop never
                // runs, affiliate stays null and SelectedInsurer becomes null.
                foreach (var option in ListViewInsurers)
                {
                    option.IsSelected = option.DisplayText == value.DisplayText;
                    affiliate = (Affiliate)value.Item;
                }

                if (affiliate != null && !Equals(affiliate, SavedInsurer))
                {
                    Dog.IsDirty = true;
                    // Outside Edit and Onboarding a changed insurer makes the page invalid;
                    // choosing the saved insurer again leaves IsValid as it was.
                    IsValid = Mode == ProfileComponentMode.Edit;
                }

                if (Mode == ProfileComponentMode.Onboarding)
                    IsValid = true;

                SelectedInsurer = affiliate;
            }
        }

        public Task Notify(IProfileComponentService profileComponentService)
        {
            _messenger.Send(new DogInsurerMessage(profileComponentService.Dog, SelectedInsurer, DogInsurerMessage.Status.Updated));
            return Task.CompletedTask;
        }

        public async Task MergeChanges(IProfileComponentService profileComponentService)
        {
            // Adds an affiliation for SelectedInsurer, with no optional text or time, tagged with
            // the current user id.
            await _domainSdkPart.Update(_affiliations, (affiliations, u) =>
                affiliations.Add(new Affiliation(SelectedInsurer, Maybe<NonEmptyString>.Nothing, Maybe<Common.Time.UtcTime>.Nothing, _applicationState.UserId, false), u));
        }

        public override void Reset()
        {
            base.Reset();
            ListViewInsurers.Clear();
            SavedInsurer = null;
            SelectedInsurer = null;
            // Runs after SelectedInsurer is cleared; the null value makes the setter return early.
            SelectedInsurerListItem = null;
            Description = "";
        }
    }
}
