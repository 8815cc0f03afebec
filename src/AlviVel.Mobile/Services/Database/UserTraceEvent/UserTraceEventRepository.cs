/*
 * Overrides the base Get so each UserTraceEvent comes back with its User attached and, when it has
 * a DogId, its Dog too. All reads happen under the base semaphore inside one transaction, so the
 * events and the rows joined to them are read together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Models;
using SQLite;

namespace AlviVel.Mobile.Services.Database.UserTraceEvent
{
    public class UserTraceEventRepository : BaseRepository<Models.UserTraceEvent>, IUserTraceEventRepository
    {
        readonly ILogger _logger;

        public UserTraceEventRepository(ILogger logger, SQLiteAsyncConnection connection) : base(connection)
        {
            _logger = logger;
        }

        public override async Task<List<Models.UserTraceEvent>> Get()
        {
            var utEvents = new List<Models.UserTraceEvent>();

            try
            {
                await Semaphore.WaitAsync();

                await Connection.RunInTransactionAsync(t =>
                {
                    _logger.Log(LogEntry.Debug(this, $"Begin transaction, get all events in queue with users/dogs attached"));

                    // Loads every event, then runs one User query and at most one Dog query per
                    // event; an empty queue yields an empty list.
                    utEvents.AddRange(t.Table<Models.UserTraceEvent>());
                    foreach (var utEvent in utEvents)
                    {
                        // FirstOrDefault leaves User null when no matching user row exists; Dog
                        // likewise stays null when DogId is null or has no match.
                        utEvent.User = t.Table<Models.User>().FirstOrDefault(u => u.Id == utEvent.UserId);
                        if (utEvent.DogId != null)
                        {
                            utEvent.Dog = t.Table<Models.Dog>().FirstOrDefault(d => d.Id == utEvent.DogId);
                        }
                    }

                    _logger.Log(LogEntry.Debug(this, $"End transaction, get all events with  users/dogs"));
                });
            }
            finally
            {
                Semaphore.Release();
            }

            return utEvents;
        }
    }
}
