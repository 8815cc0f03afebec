/*
 * Coordinates monitor operations between the remote API service and the local database. Every call
 * that goes through the service touches the local repositories only after the service reports
 * success. Attach, replace and detach pass the current user id from application state, then write
 * the returned dog and its monitor to the dog and monitor repositories. A local storage exception
 * there is logged and turned into a Failed result, but the server-side change is not undone. Epoch
 * updates are local only, and both CreateMonitor overloads call the service without writing
 * locally.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.Utilities.ResultTypes;

namespace AlviVel.Mobile.UI.Facades.Monitor
{
    /// <inheritdoc cref="IMonitorFacade" />
    public class MonitorFacade : IMonitorFacade, IDisposable
    {
        private readonly ILogger _logger;
        private readonly IAlviVelDatabase _database;
        private readonly IAlviVelApiService _service;
        /// <summary>
        /// Supplies the UserId passed to the attach, replace and remove service calls.
        /// </summary>
        private readonly IApplicationState _state;

        public MonitorFacade(ILogger logger, IAlviVelDatabase database, IAlviVelApiService service, IApplicationState state)
        {
            _logger = logger;
            _database = database;
            _service = service;
            _state = state;
        }

        /// <inheritdoc />
        public async Task<ResultOrDefault<Models.Monitor>> UpdateEpochForMonitor(Models.Monitor monitor, UtcTime newEpoch)
        {
            if (monitor == null)
                throw new ArgumentNullException(nameof(monitor));

            // When the epochs are equal, the database write is skipped and the caller's own
            // instance is returned as a success.
            if (newEpoch == monitor.Epoch)
            {
                _logger.Log(LogLevel.Debug, this, "The monitor epoch and the new epoch are the same, no need to update database repository");
                return ResultOrDefault<Models.Monitor>.Successful(monitor);
            }

            _logger.Log(LogLevel.Debug, this, $"Monitor {monitor.Id} epoch is different, changing from {monitor.Epoch:yyyy/MM/dd HH:mm:ss K} to {newEpoch:yyyy/MM/dd HH:mm:ss K}");
            // The caller's monitor object is changed before it is persisted. If the insert below
            // throws, the exception propagates and the object still holds the new epoch.
            monitor.Epoch = newEpoch;

            // Insert-or-update, so a monitor not yet stored locally is added rather than failing.
            await _database.MonitorRepository.InsertOrUpdateMonitor(monitor);

            _logger.Log(LogLevel.Debug, this, $"Successfully updated monitor {monitor.Id} in repository");
            return ResultOrDefault<Models.Monitor>.Successful(monitor);
        }

        /// <inheritdoc />
        public async Task<ResultOrDefault<Models.Monitor>> CreateMonitor(string ieeeAddress)
        {
            if (string.IsNullOrEmpty(ieeeAddress)) throw new ArgumentException("ieeeAddress must have value");

            ResultOrDefault<Models.Monitor> monitorResult = await _service.CreateMonitor(ieeeAddress);
            // A failed service result is returned unchanged, so the caller sees the service's own
            // status and message.
            if (monitorResult.NotSuccess) return monitorResult;

            _logger.Log(LogEntry.Debug(this, LogData.Create("Monitor created:", monitorResult.Value)));
            // Only the service holds the new monitor at this point; nothing is written to the
            // local database.
            return ResultOrDefault<Models.Monitor>.Successful(monitorResult.Value);
        }

        /// <inheritdoc />
        public async Task<ResultOrDefault<Models.Monitor>> CreateMonitor(Models.Monitor monitor)
        {
            ResultOrDefault<Models.Monitor> monitorResult = await _service.CreateMonitor(monitor);
            if (monitorResult.NotSuccess) return monitorResult;

            _logger.Log(LogEntry.Debug(this, LogData.Create("Monitor created:", monitorResult.Value)));
            return ResultOrDefault<Models.Monitor>.Successful(monitorResult.Value);
        }

        /// <inheritdoc />
        public async Task<ResultOrDefault<Models.Monitor>> UpdateMonitor(Models.Monitor monitor)
        {
            ResultOrDefault<Models.Monitor> result = await _service.UpdateMonitor(monitor);
            if (result.Success)
            {
                // The caller's monitor object is stored, not result.Value. A database exception
                // here is not caught and propagates to the caller.
                await _database.MonitorRepository.Update(monitor);
            }

            return result;
        }

        /// <inheritdoc />
        public async Task<ResultOrDefault<Dog>> AttachMonitor(Dog dog, Models.Monitor monitor)
        {
            if (dog == null) throw new ArgumentNullException();
            if (monitor == null) throw new ArgumentNullException(nameof(monitor) + " must not be null");
            if (monitor.Id == Guid.Empty) throw new ArgumentException(nameof(monitor) + " must have a valid Id");
            
            // A dog counts as having no monitor when MonitorId is null or Guid.Empty; either value
            // allows the attach.
            if (dog.MonitorId != null && dog.MonitorId != Guid.Empty)
            {
                throw new ArgumentException("Dog must not have a monitor");
            }

            ResultOrDefault<Dog> attachResult = await _service.AttachMonitor(_state.UserId, dog, monitor);
            if (attachResult.NotSuccess) return attachResult;
            // From here on, the server's returned dog is used for every local write.
            dog = attachResult.Value;

            try
            {
                // Runs with the attached monitor's id before the returned dog is stored, removing
                // that id from an existing local dog.
                await _database.DogRepository.RemoveMonitorIdFromExistingDog(new Guid?(monitor.Id));
                await _database.DogRepository.InsertOrUpdateDog(dog);

                // Stores the monitor carried by the server's returned dog, not the monitor
                // argument.
                await _database.MonitorRepository.InsertOrUpdateMonitor(dog.Monitor);
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this,
                    LogData.Create(ex, "Error storing dog with attached monitor in local db")));
                // The successful server result is replaced with a Failed one, although the attach
                // already happened on the server.
                attachResult = ResultOrDefault<Dog>.Failure(ResultStatus.Failed, "Error saving dog with monitor to local database");
            }

            return attachResult;
        }

        /// <inheritdoc />
        public async Task<ResultOrDefault<Dog>> ReplaceMonitor(Dog dog, Models.Monitor monitor)
        {
            if (dog == null) throw new ArgumentNullException();
            if (monitor == null) throw new ArgumentNullException(nameof(monitor) + " must not be null");
            if (monitor.Id == Guid.Empty) throw new ArgumentException(nameof(monitor) + " must have a valid Id");
            
            if (dog.MonitorId == null || dog.MonitorId == Guid.Empty)
            {
                throw new ArgumentException("Dog must have a monitor");
            }

            // Captured before dog is reassigned, because the returned dog carries the new monitor
            // and the old one is needed for the local delete.
            Models.Monitor previousMonitor = dog.Monitor;
            ResultOrDefault<Dog> replaceResult = await _service.ReplaceMonitor(_state.UserId, dog, monitor);
            if (replaceResult.NotSuccess) return replaceResult;
            dog = replaceResult.Value;

            try
            {
                await _database.DogRepository.RemoveMonitorIdFromExistingDog(new Guid?(monitor.Id));
                // ServerModified is reset to Undefined on the returned dog before it is written
                // locally.
                dog.ServerModified = UtcTime.Undefined;
                await _database.DogRepository.InsertOrUpdateDog(dog);

                // The previous monitor is deleted before the new one is inserted. If the delete
                // throws, the new monitor is not stored, and the result becomes Failed.
                await _database.MonitorRepository.Delete(previousMonitor);
                await _database.MonitorRepository.InsertOrUpdateMonitor(dog.Monitor);
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this,
                    LogData.Create(ex, "Error storing dog with replaced monitor in local db")));
                replaceResult = ResultOrDefault<Dog>.Failure(ResultStatus.Failed, "Error saving dog with monitor to local database (incl remove previous)");
            }

            return replaceResult;
        }
        
        /// <inheritdoc />
        public async Task<ResultOrDefault<Dog>> DetachMonitor(Dog dog)
        {
            if (dog == null) throw new ArgumentNullException();

            if (dog.MonitorId == null || dog.MonitorId == Guid.Empty)
            {
                throw new ArgumentException("Dog must have a monitor");
            }

            // Kept before dog is reassigned, so the local delete targets the monitor that was
            // attached when the call began.
            Models.Monitor monitorToDelete = dog.Monitor;
            ResultOrDefault<Dog> removeResult = await _service.RemoveMonitor(_state.UserId, dog, dog.Monitor);
            if (removeResult.NotSuccess) return removeResult;
            dog = removeResult.Value;

            try
            {
                // The returned dog is written first and the monitor deleted second. If the dog
                // write throws, the monitor row stays in the local database.
                await _database.DogRepository.InsertOrUpdateDog(dog);
                await _database.MonitorRepository.Delete(monitorToDelete);
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this,
                    LogData.Create(ex, "Error removing/detaching monitor from local db")));
                removeResult = ResultOrDefault<Dog>.Failure(ResultStatus.Failed, "Error removing monitor from dog in local database");
            }

            return removeResult;
        }
        
        /// <summary>
        /// No resources are released here; the injected dependencies are not disposed by this
        /// class.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
