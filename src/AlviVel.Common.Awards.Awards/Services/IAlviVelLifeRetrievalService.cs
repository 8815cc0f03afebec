/*
 * Asynchronous lookups of a dog's points by dog id and of a tariff by tariff id, each wrapped in
 * Maybe so a lookup can yield no value.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.Life.Tariffs;
using AlviVel.Maybe;

namespace AlviVel.Common.Awards.Awards.Services
{
    public interface IAlviVelLifeRetrievalService
    {
        Task<Maybe<Points>> GetPoints(Guid dogId);
        Task<Maybe<Tariff>> GetTariff(Guid tariffId);
    }
}
