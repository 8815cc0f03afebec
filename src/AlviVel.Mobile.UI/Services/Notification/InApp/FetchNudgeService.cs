/*
 * Picks at most one dog that has a Bluetooth monitor and no fetch for at least two days, and shows
 * a fetch-nudge modal for it. NudgeStaleDogs checks the cooldown and CurrentNudgeService.Busy,
 * marks a nudge as in progress, and scans the dogs. It then either pushes the modal, leaving Busy
 * set until that modal pops, or releases the busy state when no dog qualifies.
 */
#pragma warning disable 4014
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Monitors;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Models;
using AlviVel.Sdk;
using AlviVel.Common.Domain.Fetching;
using Dog = AlviVel.Mobile.Models.Dog;

namespace AlviVel.Mobile.UI.Services.Notification.InApp
{
    public class FetchNudgeService : IFetchNudgeService
    {
        private readonly INudgeCooldownService _cooldownService;
        private readonly IDogFacade _dogFacade;
        private readonly IValvoLiodk _sdk;
        private readonly IMap _mapper;
        private readonly IFetchNudgeModalPusher _modalPusher;
        private readonly ITimeNow _timeNow;
        private readonly ICurrentNudgeService _currentNudgeService;
        private readonly IDogMonitorService _dogMonitorService;
        
        public FetchNudgeService(INudgeCooldownService cooldownService,
                                 IDogFacade dogFacade,
                                 IValvoLiodk sdk,
                                 IMap mapper,
                                 IFetchNudgeModalPusher modalPusher,
                                 ITimeNow timeNow,
                                 ICurrentNudgeService currentNudgeService,
                                 IDogMonitorService dogMonitorService)
        {
            _cooldownService = cooldownService;
            _dogFacade = dogFacade;
            _sdk = sdk;
            _mapper = mapper;
            _modalPusher = modalPusher;
            _timeNow = timeNow;
            _currentNudgeService = currentNudgeService;
            _dogMonitorService = dogMonitorService;
        }
        
        public async Task NudgeStaleDogs()
        {
            // Returning here keeps a second nudge from starting while one is shown or within the
            // dismissal cooldown.
            if (_cooldownService.InCooldown() || _currentNudgeService.Busy)
            {
                return;
            }

            // Busy is set before the awaited lookups below, so a call arriving during them returns
            // early.
            _currentNudgeService.Subscribe();
            
            var dogs = await _dogFacade.Get();
            var lastFetchTimes = new List<Dog>();
            var dogsToProcess = dogs.Where(d => d.MonitorId != null);
            foreach (var dog in dogsToProcess)
            {
                Result<Maybe<DogMonitor>> monitorResult = await _dogMonitorService.GetMonitor(dog.Id);
                // The lookup must succeed and hold a monitor at both Maybe levels; dogs whose
                // monitor is not a BluetoothMonitor are skipped.
                if (monitorResult.Succeeded && monitorResult.Data.HasValue && monitorResult.Data.Value.HasValue && monitorResult.Data.Value.Value.Monitor is BluetoothMonitor)
                {
                    var fetches = await _sdk.Domain.Get<Fetches>(dog.Id);
                    if (fetches.HasValue)
                    {
                        Maybe<UtcTime> lastFetchDate = fetches.Value.All.LastFetchTime;
                        // Dogs with no recorded fetch are skipped. With now at day 10, 12:00, the
                        // cutoff is day 8, 12:00, and a last fetch exactly at the cutoff counts as
                        // stale.
                        if (lastFetchDate.HasValue && lastFetchDate.Value <= _timeNow.UtcNow.AddDays(-2))
                        {
                            lastFetchTimes.Add(dog);
                        }
                    }
                }
            }

            // Only the first stale dog, in the order the facade returned them, is nudged.
            Maybe<Dog> dogToNudge = lastFetchTimes.FirstMaybe();
            if (dogToNudge.HasValue)
            {
                var dog = _mapper.MapTo<Common.Domain.Dog>(dogToNudge.Value);
                _modalPusher.PushFetchNudge(dog);
            }
            else
            {
                _currentNudgeService.Unsubscribe();
            }
        }
    }
}
