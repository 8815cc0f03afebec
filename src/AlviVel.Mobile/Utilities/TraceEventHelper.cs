/*
 * Records a sync trace event for a dog. It builds compact JSON notes from optional block counts,
 * the monitor's versions and the app's platform and version, then loads the current user by the
 * application state's user id. It stores a new UserTraceEvent stamped with timeNow.UtcNow and then
 * sends a TraceEventMessage carrying that event through the messenger. Services are resolved from
 * the IoC container on each call, and the message goes out only after the insert completes.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlviVel.Common.Time;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.Version;
using Xamarin.Forms;

namespace AlviVel.Mobile.Utilities
{
    public static class TraceEventHelper
    {
        /// <summary>
        /// Block counts default to -1, which leaves them out of the notes, while 0 and above are
        /// written. So LogSyncEvent(dog, t, 3) records FetchedActivityBlocks 3 and no
        /// FetchedStepBlocks key.
        /// </summary>
        public static async Task LogSyncEvent(Dog dog, ITimeNow timeNow, int fetchedActivityBlocks = -1, int fetchedStepBlocks = -1)
        {
            if (dog == null)
            {
                throw new ArgumentException("dog reference null when calling LogSyncEvent");
            }
        
            if (timeNow == null)
            {
                throw new ArgumentNullException(nameof(timeNow));
            }
        
            var applicationState = AlviVelIoC.Resolve<IApplicationState>();
            var database = AlviVelIoC.Resolve<IAlviVelDatabase>();
        
            dynamic notesJson = new JObject();
            
            if (fetchedActivityBlocks > -1)
                notesJson.FetchedActivityBlocks = fetchedActivityBlocks;
            
            if (fetchedStepBlocks > -1)
                notesJson.FetchedStepBlocks = fetchedStepBlocks;
        
            if (dog.Monitor != null)
            {
                notesJson.MonitorModelVersion = dog.Monitor.ModelVersion;        
                notesJson.MonitorFirmwareVersion = dog.Monitor.FirmwareVersionString;                   
            }            
            
            //This might break. We need to know if it does. It will break on the desktop tests since device still hasn't been setup yet
            
            try
            {
                // If Resolve throws, control jumps to the catch before either AppPlatform or
                // AppVersion is set. If it returns null, AppPlatform is still set and AppVersion
                // is null.
                var versionTracking = AlviVelIoC.Resolve<IVersionTracking>();
                string appVersion = versionTracking?.CurrentVersion;

                notesJson.AppPlatform = Device.RuntimePlatform;          
                notesJson.AppVersion = appVersion;
            }
            catch (Exception ex)
            {
                //We do nothing, just make sure that it's not going to be a complete fail if the VersionTRacking thingy breaks
            }

            var notes = notesJson.ToString(Formatting.None);
        
            var user = await database.UserRepository.GetUserById(applicationState.UserId);
            var traceEvent = new UserTraceEvent
            {
                Id = Guid.NewGuid(),
                Dog = dog,
                User = user,
                Type = AlviVel.Common.Legacy.DTO.UserTraceEvent.TraceEventType.Android,
                Notes = notes,
                Timestamp = timeNow.UtcNow
            };
        
            // The insert is awaited first, so if it throws, no message is sent.
            await database.UserTraceEventRepository.Insert(traceEvent);
        
            NotifyUploader(traceEvent);
        }
        
        private static void NotifyUploader(UserTraceEvent traceEvent)
        {
            var messenger = AlviVelIoC.Resolve<IMessenger>();
            messenger.Send(new TraceEventMessage {TraceEvent = traceEvent});
        }

    }
}
