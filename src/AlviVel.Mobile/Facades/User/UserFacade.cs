/*
 * Keeps a user in step between the remote API and the local database, and reads the stored copy
 * back. Both remote methods make the API call first, then pass the user it returns to
 * InsertOrUpdateUser and wrap the stored copy in a ResultOrDefault. A null from either call, or an
 * exception, comes back as a Failure with a status instead of being thrown. An empty id or a null
 * user throws before any call is made. The parameterless get takes the id from application state
 * and hands it to the overload.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.ResultTypes;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.State;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Facades.User
{
    /// <summary>
    /// Holds no state of its own beside the four injected services, so each call stands alone and
    /// calls need no set order.
    /// </summary>
    public class UserFacade : IUserFacade
    {
        private readonly ILogger _logger;
        private readonly IAlviVelDatabase _database;
        private readonly IAlviVelApiService _service;
        private readonly IApplicationState _state;

        public UserFacade(ILogger logger, IAlviVelDatabase database, IAlviVelApiService service, IApplicationState state)
        {
            _logger = logger;
            _database = database;
            _service = service;
            _state = state;
        }

        /// <summary>
        /// A null user throws at once. Otherwise there are four outcomes: ApiCallFailed when the
        /// API returns null or throws, DatabaseCallFailed when storing throws, NotFound when
        /// storing returns null, and Successful carrying the copy from the database.
        /// </summary>
        public async Task<ResultOrDefault<Models.User>> SaveRemoteAndStoreLocal(Models.User user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            try
            {
                // The user is saved to the API first, and the server's returned copy is what gets
                // stored locally, so local data reflects what the server accepted.
                Models.User savedUser = await _service.SaveUser(user);

                // This null case is returned without logging; only thrown exceptions reach the
                // logger in this method.
                if (savedUser == null)
                {
                    return ResultOrDefault<Models.User>.Failure(ResultStatus.ApiCallFailed, $"API call returned null when trying to save User for {user.Id}");
                }

                try
                {
                    Models.User updatedUser = await _database.UserRepository.InsertOrUpdateUser(savedUser);

                    // A null result from the database is reported as NotFound, not as a database
                    // failure.
                    return updatedUser != null ? ResultOrDefault<Models.User>.Successful(updatedUser) : ResultOrDefault<Models.User>.Failure(ResultStatus.NotFound, $"Database call returned null when trying to save User for {user.Id}");
                }
                catch (Exception ex)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Error saving remote User to local database for {user.Id}")));
                    // Only the exception message goes into the failure result, while the logger
                    // gets the full exception.
                    return ResultOrDefault<Models.User>.Failure(ResultStatus.DatabaseCallFailed, ex.Message);
                }
            }
            catch (Exception ex)
            {
                // This outer catch only sees API errors, because database errors are handled by
                // the inner catch and returned as DatabaseCallFailed.
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Error trying to save user to API for {user.Id}")));

                return ResultOrDefault<Models.User>.Failure(ResultStatus.ApiCallFailed, ex.Message);
            }
        }

        public async Task<ResultOrDefault<Models.User>> GetFromRemoteAndStoreLocal()
        {
            // An empty id in state throws instead of returning a Failure result, so callers have
            // to be signed in before calling.
            if (_state.UserId == Guid.Empty)
            {
                throw new Exception($"{nameof(UserFacade)}: UserId is empty in state when calling GetUserFromRemoteAndStoreLocally");
            }

            // The overload checks the id again, but state has already ruled out an empty id here.
            return await GetFromRemoteAndStoreLocal(_state.UserId);
        }


        /// <summary>
        /// Follows the same order and statuses as SaveRemoteAndStoreLocal, but fetches by id.
        /// Whatever the API returns overwrites the local row, even when nothing changed.
        /// </summary>
        public async Task<ResultOrDefault<Models.User>> GetFromRemoteAndStoreLocal(Guid userId)
        {
            if (userId == Guid.Empty)
            {
                throw new ArgumentException($"{nameof(UserFacade)}: UserId is empty when calling GetUserFromRemoteAndStoreLocally");
            }

            try
            {
                // An exception here skips the inner try and is logged and reported as
                // ApiCallFailed by the outer catch.
                Models.User user = await _service.GetUserRemote(userId);

                if (user == null)
                {
                    return ResultOrDefault<Models.User>.Failure(ResultStatus.ApiCallFailed, $"API call returned null when trying to get User for {userId}");
                }

                try
                {
                    Models.User updatedUser = await _database.UserRepository.InsertOrUpdateUser(user);

                    return updatedUser != null ? ResultOrDefault<Models.User>.Successful(updatedUser) : ResultOrDefault<Models.User>.Failure(ResultStatus.NotFound, $"Database call returned null when trying to save User for {userId}");
                }
                catch (Exception ex)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Error saving remote User to local database for {userId}")));
                    return ResultOrDefault<Models.User>.Failure(ResultStatus.DatabaseCallFailed, ex.Message);
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Error getting User from API for {userId}")));

                return ResultOrDefault<Models.User>.Failure(ResultStatus.ApiCallFailed, ex.Message);
            }
        }

        /// <summary>
        /// Reads only the local database and never calls the API, so a user not yet synced gives
        /// NotFound instead of a fetch.
        /// </summary>
        public async Task<ResultOrDefault<Models.User>> GetFromLocal(Guid userId)
        {
            // An empty id throws a general Exception here, while GetFromRemoteAndStoreLocal throws
            // ArgumentException for the same case.
            if(userId == Guid.Empty)
            {
                throw new Exception($"{nameof(UserFacade)}: UserId is empty when calling {nameof(GetFromLocal)}");
            }

            try
            {
                Models.User user = await _database.UserRepository.GetUserById(userId);

                return user != null ? ResultOrDefault<Models.User>.Successful(user) : ResultOrDefault<Models.User>.Failure(ResultStatus.NotFound, $"Database call returned null when trying to load local User for {userId}");
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Error loading User from local database for {userId}")));
                return ResultOrDefault<Models.User>.Failure(ResultStatus.DatabaseCallFailed, ex.Message);
            }
        }
    }
}
