/*
 * Coordinates monitor changes between the remote API and the local database. Attach, replace and
 * detach first call the API service with the user id from application state and return any API
 * failure unchanged. Only on API success do they write the dog and monitor returned by the server
 * into the local repositories. Local write errors are logged and turned into a DatabaseCallFailed
 * result, and the remote change is not undone. Epoch updates touch only the database, and monitor
 * creation touches only the API.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.Facades.Dogs;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.ResultTypes;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.State;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Facades.Monitor
{
    public class MonitorFacade : IMonitorFacade, IDisposable
    {
        private readonly ILogger _logger;
        private readonly IAlviVelDatabase _database;
        private readonly IAlviVelApiService _service;
        private readonly IApplicationState _state;

        public MonitorFacade(ILogger logger, IAlviVelDatabase database, IAlviVelApiService service, IApplicationState state)
        {
            _logger = logger;
            _database = database;
            _service = service;
            _state = state;
        }

        /// <summary>
        /// When the epoch is unchanged, the same monitor instance is returned as a success and no
        /// repository call is made. Otherwise the passed monitor is changed in place before it is
        /// saved, so the caller sees the new epoch even if the save throws.
        /// </summary>
        public async Task<ResultOrDefault<Models.Monitor>> UpdateEpochForMonitor(Models.Monitor monitor, Common.Time.UtcTime newEpoch)
        {
            if (monitor == null) throw new ArgumentNullException(nameof(monitor));

            if (newEpoch == monitor.Epoch)
            {
                _logger.Log(LogLevel.Debug, this, "The monitor epoch and the new epoch are the same, no need to update database repository");
                return ResultOrDefault<Models.Monitor>.Successful(monitor);
            }

            _logger.Log(LogLevel.Debug, this, $"Monitor {monitor.Id} epoch is different, changing from {monitor.Epoch:yyyy/MM/dd HH:mm:ss K} to {newEpoch:yyyy/MM/dd HH:mm:ss K}");

            monitor.Epoch = newEpoch;

            await _database.MonitorRepository.InsertOrUpdateMonitor(monitor);

            _logger.Log(LogLevel.Debug, this, $"Successfully updated monitor {monitor.Id} in repository");

            return ResultOrDefault<Models.Monitor>.Successful(monitor);
        }

        /// <summary>
        /// A null or empty address throws before any API call. A failed API result is returned as
        /// is, and a success is rewrapped around the same monitor value.
        /// </summary>
        public async Task<ResultOrDefault<Models.Monitor>> CreateMonitor(string ieeeAddress)
        {
            if (string.IsNullOrEmpty(ieeeAddress)) throw new ArgumentException("ieeeAddress must have value");

            var result = await _service.CreateMonitor(ieeeAddress);
            
            if (result.NotSuccess)
            {
                return result;
            }

            _logger.Log(LogEntry.Debug(this, LogData.Create("Monitor created:", result.Value)));

            return ResultOrDefault<Models.Monitor>.Successful(result.Value);
        }

        /// <summary>
        /// A dog counts as having no monitor when MonitorId is null or Guid.Empty, and any other id
        /// throws. After the API call, the returned dog replaces the local variable, so the
        /// server's copy is stored locally, not the caller's object.
        /// </summary>
        public async Task<ResultOrDefault<Models.Dog>> AttachMonitor(IDogFacade dogFacade, Models.Dog dog, Models.Monitor monitor)
        {
            if (dogFacade == null) throw new ArgumentNullException();
            if (dog == null) throw new ArgumentNullException();
            if (monitor == null) throw new ArgumentNullException("monitor must not be null");
            if (monitor.Id == Guid.Empty) throw new ArgumentException("monitor must have a valid Id");
            if (dog.MonitorId != null && dog.MonitorId != Guid.Empty) throw new ArgumentException("Dog must not have a monitor");

            var attachResult = await _service.AttachMonitor(_state.UserId, dog, monitor);

            if (attachResult.NotSuccess)
            {
                return attachResult;
            }

            dog = attachResult.Value;

            try
            {
                // Need to remove the monitor id from wherever it may be to avoid conflicts
                await _database.DogRepository.RemoveMonitorIdFromExistingDog(monitor.Id);

                await _database.DogRepository.InsertOrUpdateDog(dog);
                // The monitor saved is dog.Monitor from the server's reply, not the monitor
                // argument.
                await _database.MonitorRepository.InsertOrUpdateMonitor(dog.Monitor);
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, "Error storing dog with attached monitor in local db")));
                // The API call has already succeeded here, so this failure reports only the local
                // save. Nothing here reverts the server-side attach.
                attachResult = ResultOrDefault<Models.Dog>.Failure(ResultStatus.DatabaseCallFailed, "Error saving dog with monitor to local database");
            }

            return attachResult;
        }

        /// <summary>
        /// The old Monitor is captured before the API call because the returned dog replaces the
        /// variable and would no longer point to it.
        /// </summary>
        public async Task<ResultOrDefault<Models.Dog>> ReplaceMonitor(IDogFacade dogFacade, Models.Dog dog, Models.Monitor monitor)
        {
            if (dogFacade == null) throw new ArgumentNullException();
            if (dog == null) throw new ArgumentNullException();
            if (monitor == null) throw new ArgumentNullException("monitor must not be null");
            if (monitor.Id == Guid.Empty) throw new ArgumentException("monitor must have a valid Id");
            if (dog.MonitorId == null || dog.MonitorId == Guid.Empty) throw new ArgumentException("Dog must have a monitor");

            var previousMonitor = dog.Monitor;

            var replaceResult = await _service.ReplaceMonitor(_state.UserId, dog, monitor);

            if (replaceResult.NotSuccess)
            {
                return replaceResult;
            }

            dog = replaceResult.Value;

            try
            {
                // Need to remove the monitor id from wherever it may be to avoid conflicts
                await _database.DogRepository.RemoveMonitorIdFromExistingDog(monitor.Id);

                // Clears the server-modified time on the returned dog, so the locally stored
                // record does not carry the server's value.
                dog.ServerModified = Common.Time.UtcTime.Undefined;

                await _database.DogRepository.InsertOrUpdateDog(dog);
                // Deletes the captured previous monitor record, then stores the new monitor as
                // returned by the server.
                await _database.MonitorRepository.Delete(previousMonitor);
                await _database.MonitorRepository.InsertOrUpdateMonitor(dog.Monitor);
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, "Error storing dog with replaced monitor in local db")));
                replaceResult = ResultOrDefault<Models.Dog>.Failure(ResultStatus.DatabaseCallFailed, "Error saving dog with monitor to local database (incl remove previous)");
            }

            return replaceResult;
        }

        /// <summary>
        /// The monitor to remove comes from dog.Monitor itself. It is captured first because the
        /// returned dog replaces the variable, and its local record is deleted only after the
        /// updated dog is saved.
        /// </summary>
        public async Task<ResultOrDefault<Models.Dog>> DetachMonitor(IDogFacade dogFacade, Models.Dog dog)
        {
            if (dogFacade == null) throw new ArgumentNullException();
            if (dog == null) throw new ArgumentNullException();
            if (dog.MonitorId == null || dog.MonitorId == Guid.Empty) throw new ArgumentException("Dog must have a monitor");

            var monitorToDelete = dog.Monitor;

            var removeResult = await _service.RemoveMonitor(_state.UserId, dog, dog.Monitor);

            if (removeResult.NotSuccess)
            {
                return removeResult;
            }

            dog = removeResult.Value;

            try
            {
                await _database.DogRepository.InsertOrUpdateDog(dog);
                await _database.MonitorRepository.Delete(monitorToDelete);
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, "Error removing/detaching monitor from local db")));
                // A local failure replaces the successful API result, though the server-side
                // removal stands.
                removeResult = ResultOrDefault<Models.Dog>.Failure(ResultStatus.DatabaseCallFailed, "Error removing monitor from dog in local database");
            }

            return removeResult;
        }

        #region Dispose

        /// <summary>
        /// Nothing is released; the body is empty.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
