/*
 * Adapts the SDK's domain store to the awards life-retrieval interface, fetching Points by dog id
 * and Tariff by tariff id.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Awards.Awards.Services;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.Life.Tariffs;
using AlviVel.Maybe;

namespace AlviVel.Sdk.Awards
{
    public class AlviVelLifeRetrievalService : IAlviVelLifeRetrievalService
    {
        private readonly IValvoLiodk _sdk;
        public AlviVelLifeRetrievalService(IValvoLiodk sdk)
        {
            _sdk = sdk;
        }
        public Task<Maybe<Points>> GetPoints(Guid dogId)
        {
            return _sdk.Domain.Get<Points>(dogId);
        }
        public Task<Maybe<Tariff>> GetTariff(Guid tariffId)
        {
            return _sdk.Domain.Get<Tariff>(tariffId);
        }
    }
}
