/*
 * Generic over the data source type T, returning a Task of Distance for a dog and a T.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Mobile.UI.Services.Distances
{
    public interface IDistanceService<T>
    {
        Task<Distance> GetDistance(Dog dog, T dataSource);
    }
}
