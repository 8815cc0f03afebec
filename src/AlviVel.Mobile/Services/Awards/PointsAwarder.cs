/*
 * Loads the dog's Points record from the SDK domain part, keyed by the dog's id. Each points
 * transaction is then applied to it as its own awaited update, one after another in collection
 * order.
 */
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Sdk;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Awards
{
    public class PointsAwarder : IPointsAwarder
    {
        private readonly IValvoLiodk _valvoLiodk;

        public PointsAwarder(IValvoLiodk valvoLiodk)
        {
            _valvoLiodk = valvoLiodk;
        }

        public async Task Award(Dog dog, ICollection<PointsTransaction> pointsTransactions)
        {
            var sdk = _valvoLiodk.Domain;
            // The result's Value is read directly and the same Points object is the target of
            // every update in the loop below.
            var pointsToBeAward = (await sdk.Get<Points>(dog.Id)).Value;

            foreach (var pointsTransaction in pointsTransactions)
            {
                await sdk.Update(pointsToBeAward, points => points.AddPointsTransaction(pointsTransaction));
            }
        }
    }
}
