/*
 * Keeps the user record in step between the remote API and the local database and reports each
 * outcome as a ResultOrDefault whose status shows which side failed. Saving pushes the user to the
 * API and then stores the copy the API returned through StoreLocal. Fetching reads a user by id
 * from the API and inserts or updates it locally. GetFromLocal reads only the database. A null
 * user or an empty id throws instead of returning a failure. Exceptions from the service or the
 * database are logged and turned into failure results.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.Utilities.ResultTypes;

namespace AlviVel.Mobile.UI.Facades.User
{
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
        /// The API's copy is stored, not the argument, so any values set by the server reach the
        /// local record. StoreLocal catches its own exceptions, so this catch in practice reports
        /// API errors as ServiceFailure.
        /// </summary>
        public async Task<ResultOrDefault<Models.User>> SaveRemoteAndStoreLocal(Models.User user)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            try
            {
                var remoteUser = await _service.SaveOrUpdateUser(user);

                // A null reply is reported as ServiceFailure without being logged, and nothing is
                // written locally.
                if (remoteUser == null) return ResultOrDefault<Models.User>.Failure(ResultStatus.ServiceFailure, $"API call returned null when trying to save User for {user.Id}");

                return await StoreLocal(remoteUser);
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Error trying to save user to API for {user.Id}")));

                return ResultOrDefault<Models.User>.Failure(ResultStatus.ServiceFailure, ex.Message);
            }
        }

        /// <summary>
        /// Repository null becomes DatabaseFailure; a thrown exception is logged and becomes
        /// UnknownFailure carrying the exception message.
        /// </summary>
        public async Task<ResultOrDefault<Models.User>> StoreLocal(Models.User user)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            try
            {
                var localUser = await _database.UserRepository.InsertOrUpdateUser(user);

                return localUser != null
                    ? ResultOrDefault<Models.User>.Successful(localUser)
                    : ResultOrDefault<Models.User>.Failure(ResultStatus.DatabaseFailure, $"Database call returned null when trying to save User for {user.Id}");
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Error saving remote User to local database for {user.Id}")));

                return ResultOrDefault<Models.User>.Failure(ResultStatus.UnknownFailure, ex.Message);
            }
        }

        /// <summary>
        /// Needs the user id to be set in application state first; an empty id throws a plain
        /// Exception rather than returning a failure.
        /// </summary>
        public async Task<ResultOrDefault<Models.User>> GetFromRemoteAndStoreLocal()
        {
            if (_state.UserId == Guid.Empty) throw new Exception("UserFacade: UserId is empty in state when calling GetUserFromRemoteAndStoreLocally");

            return await GetFromRemoteAndStoreLocal(_state.UserId);
        }

        public async Task<ResultOrDefault<Models.User>> GetFromRemoteAndStoreLocal(Guid userId)
        {
            if (userId == Guid.Empty) throw new ArgumentException("UserFacade: UserId is empty when calling GetUserFromRemoteAndStoreLocally");

            try
            {
                var remoteUser = await _service.GetUserRemote(userId);

                if (remoteUser == null) return ResultOrDefault<Models.User>.Failure(ResultStatus.ServiceFailure, $"API call returned null when trying to get User for {userId}");

                // The inner try keeps database errors apart: without it a database exception would
                // fall to the outer catch and be reported as ServiceFailure instead of
                // UnknownFailure.
                try
                {
                    var localUser = await _database.UserRepository.InsertOrUpdateUser(remoteUser);

                    return localUser != null
                    ? ResultOrDefault<Models.User>.Successful(localUser)
                    : ResultOrDefault<Models.User>.Failure(ResultStatus.DatabaseFailure, $"Database call returned null when trying to save User for {userId}");
                }
                catch (Exception ex)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Error saving remote User to local database for {userId}")));

                    return ResultOrDefault<Models.User>.Failure(ResultStatus.UnknownFailure, ex.Message);
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Error getting User from API for {userId}")));

                return ResultOrDefault<Models.User>.Failure(ResultStatus.ServiceFailure, ex.Message);
            }
        }

        /// <summary>
        /// Reads the local database only; a missing row gives DatabaseFailure, not an empty
        /// success.
        /// </summary>
        public async Task<ResultOrDefault<Models.User>> GetFromLocal(Guid userId)
        {
            if (userId == Guid.Empty) throw new Exception("UserFacade: UserId is empty when calling GetFromLocal");

            try
            {
                var localUser = await _database.UserRepository.GetUserById(userId);

                return localUser != null
                    ? ResultOrDefault<Models.User>.Successful(localUser)
                    : ResultOrDefault<Models.User>.Failure(ResultStatus.DatabaseFailure, $"Database call returned null when trying to load local User for {userId}");
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Error loading User from local database for {userId}")));

                return ResultOrDefault<Models.User>.Failure(ResultStatus.UnknownFailure, ex.Message);
            }
        }
    }
}
