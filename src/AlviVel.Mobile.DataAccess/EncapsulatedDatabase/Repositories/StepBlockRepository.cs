/*
 * Reads step blocks from the StepBlock table through BaseRepository and maps the stored
 * StepBlockModel rows to legacy StepBlock objects with IMap.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Models;
using SQLite;
using System.Collections.Generic;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Repositories
{
    public class StepBlockRepository : BaseRepository<StepBlockModel>, IStepBlockRepository
    {
        private readonly IMap _mapper;

        public StepBlockRepository(SQLiteAsyncConnection connection, IMap mapper) : base(connection)
        {
            _mapper = mapper;
        }

        public async Task<List<StepBlock>> FindLocalStepBlocks(UtcTime fromDateTime)
        {
            // The filter compares against CreatedAtDateTime, the DateTime property that maps to a
            // column, so the UtcTime bound is converted first; the comparison is strict, so a
            // block created exactly at fromDateTime is left out.
            var reflectableMinUtcTime = fromDateTime.ToDateTime();
            var dbRecords = await Get<List<StepBlockModel>>(block =>
                block.FetchedByLocalDevice  == true && block.CreatedAtDateTime > reflectableMinUtcTime);

            var result = _mapper.MapTo<List<StepBlock>>(dbRecords);

            return result;
        }
    }
}
