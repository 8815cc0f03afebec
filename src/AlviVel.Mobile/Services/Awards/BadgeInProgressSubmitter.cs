/*
 * Passes a dog's in-progress badges to the SDK's badges part, which records their progress for
 * that dog. The sequence is first materialised into a list. The application state and domain
 * repository are stored but take no part in the submission.
 */
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.State;
using AlviVel.Sdk;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Awards
{
    public class BadgeInProgressSubmitter : IBadgeInProgressSubmitter
    {
        private readonly IValvoLiodk _valvoLiodk;
        private readonly IApplicationState _applicationState;
        private readonly IDomainRepository _domainRepository;

        public BadgeInProgressSubmitter(IValvoLiodk valvoLiodk, IApplicationState applicationState, IDomainRepository domainRepository)
        {
            _valvoLiodk = valvoLiodk;
            _applicationState = applicationState;
            _domainRepository = domainRepository;
        }

        public async Task Submit(Dog dog, IEnumerable<BadgeInProgress> badges)
        {
            var badgesDomainPart = _valvoLiodk.Badges();

            // ToList enumerates the incoming sequence exactly once here, so a lazy query runs a
            // single time before the awaited SDK call receives it.
            var badgesList = badges.ToList();
            await badgesDomainPart.UpdateInProgressFor(dog, badgesList);
        }
    }
}
