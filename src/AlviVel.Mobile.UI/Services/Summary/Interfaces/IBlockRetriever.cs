/*
 * Generic retriever of activity blocks for a selection of type TFrom and a domain dog, returned as
 * a Result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Models;
using Dog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.UI.Services.Summary.Interfaces
{
    public interface IBlockRetriever<TFrom>
    {
        Task<Result<IEnumerable<ActivityBlock>>> Get(TFrom selection, Dog dog);
    }
}
