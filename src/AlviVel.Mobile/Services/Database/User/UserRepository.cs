/*
 * Reads, deletes and saves User rows through BaseRepository. InsertOrUpdateUser holds the base
 * semaphore while it checks by Id whether the user is stored, then inserts or updates it. It
 * stamps creation and modification times from the injected clock only for a new user that has
 * neither time set.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using SQLite;

namespace AlviVel.Mobile.Services.Database.User
{
    public class UserRepository : BaseRepository<AlviVel.Mobile.Models.User>, IUserRepository
    {
        readonly ITimeNow _timeNow;
        readonly ILogger _logger;

        public UserRepository(ILogger logger, ITimeNow timeNow, SQLiteAsyncConnection connection) : base(connection)
        {
            _logger = logger;
            _timeNow = timeNow;
        }

        public Task<Models.User> GetUserById(Guid userId)
        {
            return Get(userId);
        }

        public async Task DeleteUserById(Guid userId)
        {
            var user = await GetUserById(userId);
            // The user is fetched first, and the fetched object is what gets passed to Delete.
            await Delete(user);
        }

        public async Task<Models.User> InsertOrUpdateUser(Models.User user)
        {
            try
            {
                await Semaphore.WaitAsync();

                _logger.Log(LogLevel.Debug, this, $"Insert or update User with Name/Id {user.FirstName} {user.LastName}/{user.Id}");

                if (await GetUserById(user.Id) == null)
                {
                    _logger.Log(LogLevel.Debug, this, $"User {user.Id} not found in DB");

                    // Both times must be Undefined; a new user with either one already set is
                    // inserted unchanged. When stamped, both fields get the same instant from a
                    // single UtcNow read.
                    if (user.CreatedAt == UtcTime.Undefined && user.LastModified == UtcTime.Undefined)
                    {
                        user.LastModified = user.CreatedAt = _timeNow.UtcNow;
                    }

                    _logger.Log(LogLevel.Debug, this, $"Inserting user {user.Id} into DB");
                    await Insert(user);
                }
                else
                {
                    _logger.Log(LogLevel.Debug, this, $"User {user.Id} exists in DB");
                    _logger.Log(LogLevel.Debug, this, $"Updating user {user.Id} in DB");
                    // The update path never touches CreatedAt or LastModified, so the stored
                    // values become whatever the passed object carries.
                    await Update(user);
                }
                _logger.Log(LogLevel.Debug, this, $"User {user.Id} inserted or updated.");
            }
            finally
            {
                Semaphore.Release();
            }

            // The same instance is returned, including any timestamps set above.
            return user;
        }
    }
}
