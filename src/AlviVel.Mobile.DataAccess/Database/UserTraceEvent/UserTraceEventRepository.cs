/*
 * Overrides the plain Get so that each stored user trace event is returned with its User and, when
 * it has one, its Dog attached. All the reads run in one transaction on the synchronous connection
 * while the shared repository semaphore is held, so they see a consistent snapshot.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Models;
using SQLite;

namespace AlviVel.Mobile.DataAccess.Database.UserTraceEvent
{
    public class UserTraceEventRepository : BaseRepository<Models.UserTraceEvent>, IUserTraceEventRepository
    {
        private readonly ILogger _logger;
        public UserTraceEventRepository(ILogger logger, SQLiteAsyncConnection connection) :base(connection)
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
                    _logger.Log(LogEntry.Debug(this, "Begin transaction, get all events in queue with users/dogs attached"));
                    // Loads every queued event; User and Dog are then filled in one event at a
                    // time.
                    utEvents.AddRange(t.Table<Models.UserTraceEvent>());


                    foreach (var utEvent in utEvents)
                    {
                        // Stays null when no user row has this id.
                        utEvent.User = t.Table<Models.User>().FirstOrDefault(u=>u.Id == utEvent.UserId);

                        // The dog lookup runs only when the event carries a DogId.
                        if (utEvent.DogId != null)
                            utEvent.Dog = t.Table<Models.Dog>().FirstOrDefault(d => d.Id == utEvent.DogId);

                    }
                    _logger.Log(LogEntry.Debug(this, "End transaction, get all events with  users/dogs"));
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
