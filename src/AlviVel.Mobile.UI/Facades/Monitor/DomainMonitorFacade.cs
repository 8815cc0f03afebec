/*
 * Lets callers work with domain Dog objects against a monitor facade that works on model objects.
 * Each method that takes a Dog first converts it to its model form through DomainMappingHelper and
 * the injected mapper, forwards the call, and maps the returned model back into a domain Dog. The
 * monitor-only methods pass the monitor through unchanged. A call that did not succeed, or
 * succeeded with a null value, comes back as Maybe.Nothing, so callers never see a status or error
 * text. Dispose releases nothing.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Maybe;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.UI.Services.Helpers;

namespace AlviVel.Mobile.UI.Facades.Monitor
{
    public class DomainMonitorFacade : IDomainMonitorFacade, IDisposable
    {
        private readonly IMonitorFacade _monitorFacade;
        private readonly IMap _mapper;

        public DomainMonitorFacade(IMonitorFacade monitorFacade, IMap mapper)
        {
            _monitorFacade = monitorFacade;
            _mapper = mapper;
        }

        public async Task<Maybe<Dog>> AttachMonitor(Dog dog, Models.Monitor monitor)
        {
            var model = DomainMappingHelper.DomainDogToModelDog(_mapper, dog);
            var result = await _monitorFacade.AttachMonitor(model, monitor);

            // A failed status and a successful but null value both become Nothing, and the failure
            // detail from the inner facade is not passed on.
            if (result.NotSuccess || result.Value == null) return Maybe<Dog>.Nothing;

            return _mapper.MapTo<Dog>(result.Value).ToMaybe();
        }

        public async Task<Maybe<Dog>> DetachMonitor(Dog dog)
        {
            var model = DomainMappingHelper.DomainDogToModelDog(_mapper, dog);
            var result = await _monitorFacade.DetachMonitor(model);

            if (result.NotSuccess || result.Value == null) return Maybe<Dog>.Nothing;

            return _mapper.MapTo<Dog>(result.Value).ToMaybe();
        }

        public async Task<Maybe<Dog>> ReplaceMonitor(Dog dog, Models.Monitor monitor)
        {
            var model = DomainMappingHelper.DomainDogToModelDog(_mapper, dog);
            var result = await _monitorFacade.ReplaceMonitor(model, monitor);

            if (result.NotSuccess || result.Value == null) return Maybe<Dog>.Nothing;

            return _mapper.MapTo<Dog>(result.Value).ToMaybe();
        }

        /// <summary>
        /// Monitor results need no mapping: the inner facade's value is wrapped as it is.
        /// </summary>
        public async Task<Maybe<Models.Monitor>> CreateMonitor(string ieeeAddress)
        {
            var result = await _monitorFacade.CreateMonitor(ieeeAddress);

            if (result.NotSuccess || result.Value == null) return Maybe<Models.Monitor>.Nothing;

            return result.Value.ToMaybe();
        }

        public async Task<Maybe<Models.Monitor>> UpdateMonitor(Models.Monitor monitor)
        {
            var result = await _monitorFacade.UpdateMonitor(monitor);

            if (result.NotSuccess || result.Value == null) return Maybe<Models.Monitor>.Nothing;

            return result.Value.ToMaybe();
        }

        /// <summary>
        /// Overload that creates from a full monitor object rather than from an address string
        /// alone.
        /// </summary>
        public async Task<Maybe<Models.Monitor>> CreateMonitor(Models.Monitor monitor)
        {
            var result = await _monitorFacade.CreateMonitor(monitor);

            if (result.NotSuccess || result.Value == null) return Maybe<Models.Monitor>.Nothing;

            return result.Value.ToMaybe();
        }

        /// <summary>
        /// Empty: the injected facade and mapper are not disposed here.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
