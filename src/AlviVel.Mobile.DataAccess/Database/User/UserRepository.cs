/*
 * Stores users on top of BaseRepository, adding lookup and delete by id and an insert-or-update
 * that holds the shared repository semaphore while it runs. The update path overwrites the
 * existing row with the given object, and the insert path may first stamp the creation and
 * modification times from ITimeNow.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using SQLite;

namespace AlviVel.Mobile.DataAccess.Database.User
{
    public class UserRepository : BaseRepository<Models.User>, IUserRepository
    {
        private readonly ITimeNow _timeNow;
        private readonly ILogger _logger;
        public UserRepository(ILogger logger, ITimeNow timeNow, SQLiteAsyncConnection connection)
            :base(connection)
        {
            _logger = logger;
            _timeNow = timeNow;
        }

        public Task<Models.User> GetUserById(Guid userId)
        {
            // Resolves to null when no user has this id.
            return Get(userId);
        }

        public async Task DeleteUserById(Guid userId)
        {
            var user = await GetUserById(userId);
            await Delete(user);
        }

        public async Task<Models.User> InsertOrUpdateUser(Models.User user)
        {
            try
            {
                // This is the semaphore shared with every other repository, so this
                // check-then-write cannot interleave with another guarded section.
                await Semaphore.WaitAsync();

                _logger.Log(LogLevel.Debug, this, $"Insert or update User with Name/Id {user.FirstName} {user.LastName}/{user.Id}");

                var found = await GetUserById(user.Id);

                if (found == null)
                {
                    _logger.Log(LogLevel.Debug, this, $"User {user.Id} not found in DB");

                    // The times are filled in only when both are undefined; a user with just one
                    // of them set is inserted unchanged.
                    if (user.CreatedAt == UtcTime.Undefined && user.LastModified == UtcTime.Undefined)
                        user.LastModified = user.CreatedAt = _timeNow.UtcNow;

                    _logger.Log(LogLevel.Debug, this, $"Inserting user {user.Id} into DB");
                    await Insert(user);
                }
                else
                {
                    _logger.Log(LogLevel.Debug, this, $"User {user.Id} exists in DB");

                    _logger.Log(LogLevel.Debug, this, $"Updating user {user.Id} in DB");

                    await Update(user);
                }

                _logger.Log(LogLevel.Debug, this, $"User {user.Id} inserted or updated.");
            }
            finally
            {
                Semaphore.Release();
            }

            // Returns the same instance that was passed in, which may now carry the stamped times.
            return user;
        }
    }
}
