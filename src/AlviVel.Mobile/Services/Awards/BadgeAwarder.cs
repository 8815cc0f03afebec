/*
 * Awards a set of badges to a dog by pushing one SDK dog update per badge, each built by the dog's
 * own AwardBadge with the tracking updater the SDK supplies. When every per-badge update has been
 * awaited, the whole set is queued once through the badges part. An empty collection makes no
 * updates but still queues.
 */
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts.Deprecated;

namespace AlviVel.Mobile.Services.Awards
{
    public class BadgeAwarder : IBadgeAwarder
    {
        private readonly IValvoLiodk _valvoLiodk;

        public BadgeAwarder(IValvoLiodk valvoLiodk)
        {
            _valvoLiodk = valvoLiodk;
        }

        public async Task Award(Dog dog, System.Collections.Generic.ICollection<Badge> badges)
        {
            IValvoLiodkPart<Dog> dogsSdkPart = _valvoLiodk.Dogs;

            Sdk.Parts.IValvoLiodkBadgesPart badgesSdkPart = _valvoLiodk.Badges();

            foreach (Badge badge in badges)
            {
                // Every badge but the last is updated with NoRoost and the last with None. The
                // test uses Equals, so an earlier badge equal to the last one also gets None.
                Sdk.Parts.UpdateOptions updateOptions = badge.Equals(badges.Last())
                    ? Sdk.Parts.UpdateOptions.None
                    : Sdk.Parts.UpdateOptions.NoRoost;

                await dogsSdkPart.Update(dog,
                    (dog1, trackingUpdater) =>
                    {
                        return new Common.Shared.Monad.Result<Common.UpdateTracking.Update<Dog>>(dog1.AwardBadge(badge, trackingUpdater));
                    },
                    updateOptions: updateOptions);
            }

            badgesSdkPart.EnqueueNewAwardedBadgesFor(dog, badges);
        }
    }
}
