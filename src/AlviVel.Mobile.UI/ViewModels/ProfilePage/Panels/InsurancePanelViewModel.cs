/*
 * Shows the dog's insurer on a profile panel. UpdateForDog synchronises the dog's affiliation
 * occurrences through the SDK inside a background task and then reads its affiliations. The
 * display text is a non-obsolete insurer if there is one, otherwise the stored insurance
 * affiliate, otherwise the hardcoded not-insured entry. "Unknown" is shown when no insurer
 * affiliation exists at all. The tap command opens the insurance editor.
 */
using System.Windows.Input;
using AlviVel.Common.Async;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.DogProfile.Insurers;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Xamvvm.Core;
using System;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Support;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Sdk;
using Xamarin.Forms;
using static AlviVel.Maybe.MaybeConversions;
using static AlviVel.Maybe.MaybeSideEffects;
using static AlviVel.Common.Domain.Life.HardcodedAffiliates;
using DogModel = AlviVel.Mobile.Models.Dog;
using DomainDog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class InsurancePanelViewModel : ProfilePanelViewModel, IInsurancePanelViewModel
    {
        private readonly IProfileComponentService _profileComponentService;
        private readonly IInsuranceObsoletionDefaulter _insuranceObsoletionDefaulter;
        private readonly IValvoLiodk _sdk;

        private DogModel _dog;

        public InsurancePanelViewModel(IProfileComponentService profileComponentService, IInsuranceObsoletionDefaulter insuranceObsoletionDefaulter, IValvoLiodk sdk) : base(profileComponentService)
        {
            _profileComponentService = profileComponentService;
            _insuranceObsoletionDefaulter = insuranceObsoletionDefaulter;
            _sdk = sdk;
            SelectInsurerCommand = new BaseCommand<NavigationPage>(async (page) => await SelectInsurer(page));
        }

        protected override async Task UpdateForDog(DogModel dog)
        {
            _dog = dog;
            await new BackgroundTasks(L).StartInBackground(async () =>
            {
                // PanelLoading is set inside the background work and cleared in finally, so it
                // resets even if the sync or the lookup throws.
                PanelLoading = true;
                try
                {
                    // The sync runs before the read so the affiliations fetched reflect
                    // synchronised occurrences.
                    await _sdk.DataSync.SynchroniseDogAffiliationOccurrences(_mapper.MapTo<DomainDog>(dog));
                    var maybeAffiliations = await _sdk.Domain.Get<Affiliations>(dog.Id);
                    Action<Affiliate> ifAffiliation = s => { InsurerDisplayText = s.DisplayName; };
                    // An empty result or a set with no insurer-kind affiliate falls through to
                    // "Unknown".
                    if (maybeAffiliations.HasValue && maybeAffiliations.Value.All.Any(a => a.Value.Affiliate.Kind == AffiliateKind.Insurer))
                    {
                        // Match passes the defaulted affiliate to ifAffiliation when there is one,
                        // and runs the fallback otherwise.
                        var maybeAffiliation = _insuranceObsoletionDefaulter.DefaultIfObsolete(maybeAffiliations);
                        maybeAffiliation.Match(ifAffiliation,
                            () => InsurerDisplayText = (maybeAffiliations.Value.Insurance.HasValue ? maybeAffiliations.Value.Insurance.Value.Affiliate.DisplayName : 
                                HardcodedAffiliates.Insurers.Single(i => i.Id == NotInsured.Value.Id).DisplayName));
                    }
                    else
                    {
                        InsurerDisplayText = CommonResources.Unknown;
                    }
                }
                finally
                {
                    PanelLoading = false;
                }
            });
        }
        
        public override string AutomationId => "InsurancePanel";
        
        private async Task SelectInsurer(NavigationPage page)
        {
            // Opens the insurance editor for the stored dog.
            await _profileComponentService.Edit<InsuranceComponentViewModel>(_dog, Parent.ToMaybe<DogProfilePageModel>(), ((IProfilePanelViewModel) this).ToMaybe<IProfilePanelViewModel>(), default, page);
        }

        public ICommand SelectInsurerCommand { get => GetField<ICommand>(); set => SetField(value); }
        
        public bool PanelLoading { get => GetField<bool>(); set => SetField(value); }
        
        public string InsurerDisplayText { get => GetField<string>(); set => SetField(value); }
    }
}
