/*
 * Queries the local SQLite store for activity blocks that this device fetched and that changed
 * after a given time.
 */
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.DataAccess.Database.ActivityBlock
{
	public class ActivityBlockRepository : BaseRepository<Models.ActivityBlock>, IActivityBlockRepository
	{
		public ActivityBlockRepository(SQLiteAsyncConnection connection) : base(connection) { }

		public async Task<List<Models.ActivityBlock>> FindLocalActivityBlocks(UtcTime minUtcTime)
		{
			// Converted before the lambda so the predicate compares against a captured DateTime.
			// The comparison is strict, so blocks modified exactly at minUtcTime are left out.
			var reflectableMinUtcTime = minUtcTime.ToDateTime();
			return await Get<List<Models.ActivityBlock>>(
				block => block.FetchedByLocalDevice && block.LastModifiedDateTime > reflectableMinUtcTime
			);
		}
	}
}
