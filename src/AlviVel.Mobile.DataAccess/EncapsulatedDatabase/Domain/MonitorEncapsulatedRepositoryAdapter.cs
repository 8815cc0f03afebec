using AlviVel.Common.Basic;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Domain
{
    using Monitor = AlviVel.Mobile.Models.Monitor;
    /// <summary>
    /// Reads stored monitors by id as MonitorBasic values through the shared adapter logic.
    /// </summary>
    public class MonitorEncapsulatedRepositoryAdapter : EncapsulatedRepositoryAdapter<MonitorBasic, Monitor>
    {
        public MonitorEncapsulatedRepositoryAdapter(IBaseRepository<Monitor> repository, IMap mapper)
            : base(repository, mapper)
        {
        }
    }
}
