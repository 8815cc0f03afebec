/*
 * Exposes the legacy client API by passing each call to one of four service objects:
 * MonitorService, ActivityService, ClaimService and TelemetryService. Every method awaits exactly
 * one service call and returns its response object unchanged. No exception is caught here, so
 * whatever a service throws reaches the caller. The only local work is adapting argument types.
 * Optional UtcTime values become a nullable DateTimeOffset through the null-conditional operator,
 * required UtcTime values are converted directly, and most Date arguments are unwrapped to their
 * Value. All methods are virtual, so a subclass can override a single endpoint.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.Legacy.DTO;
using System.Net.Http;
using Refit;
using AlviVel.Common.Client.API.Exceptions;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Time;

namespace AlviVel.Common.Client.API.Legacy
{
    public partial class AlviVelApi : IAlviVelApi
    {
        public virtual async Task<AlviVelApiResponse<IEnumerable<Monitor>>> GetAllMonitors(Guid userId)
        {
            var monitors = await MonitorService.GetAllMonitors(userId);
            return monitors;
        }

        /// <summary>
        /// ifModifiedSince defaults to null, and the ?. turns a null UtcTime into a null
        /// DateTimeOffset?, so the service receives null instead of a NullReferenceException being
        /// thrown here. Every other Head method in this class uses the same pattern except
        /// HeadActivityDays.
        /// </summary>
        public virtual async Task<HeadResponse> HeadAllMonitors(Guid userId, UtcTime ifModifiedSince = null)
        {
            var head = await MonitorService.HeadAllMonitors(userId, ifModifiedSince?.ToDateTimeOffset());
            return head;
        }

        public virtual async Task<AlviVelApiResponse<Monitor>> GetMonitor(Guid userId, Guid monitorId)
        {
            var monitor = await MonitorService.GetMonitor(userId, monitorId);
            return monitor;
        }

        public virtual async Task<HeadResponse> HeadMonitor(Guid userId, Guid monitorId, UtcTime ifModifiedSince = null)
        {
            var head = await MonitorService.HeadMonitor(userId, monitorId, ifModifiedSince?.ToDateTimeOffset());
            return head;
        }

        /// <summary>
        /// The whole monitor goes to the service with no separate ids, unlike UpdateMonitor. Any
        /// server-assigned fields come back in the response rather than being set on this object
        /// here.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<Monitor>> CreateMonitor([NullGuard]Monitor monitor)
        {
            var newMonitor = await MonitorService.CreateMonitor(monitor);
            return newMonitor;
        }

        /// <summary>
        /// The user and monitor ids passed to the service are read from the monitor itself, so the
        /// caller must have set UserId and Id on the object. This method takes no separate ids that
        /// could override them.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<Monitor>> UpdateMonitor([NullGuard]Monitor monitor)
        {
            var updatedMonitor = await MonitorService.UpdateMonitor(monitor.UserId, monitor.Id, monitor);
            return updatedMonitor;
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<ActivityMonth>>> GetActivityMonths(Guid userId, Guid dogId)
        {
            var months = await ActivityService.GetActivityMonths(userId, dogId);
            return months;
        }

        public virtual async Task<HeadResponse> HeadActivityMonths(Guid userId, Guid dogId, UtcTime ifModifiedSince = null)
        {
            var head = await ActivityService.HeadActivityMonths(userId, dogId, ifModifiedSince?.ToDateTimeOffset());
            return head;
        }

        /// <summary>
        /// month is dereferenced with .Value and no null check in this body, and only that Value
        /// reaches the service. The same holds for every Date marked [NullGuard] below.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<IEnumerable<ActivityDay>>> GetActivityMonth(Guid userId, Guid dogId, [NullGuard] Date month)
        {
            var days = await ActivityService.GetActivityMonth(userId, dogId, month.Value);
            return days;
        }

        public virtual async Task<HeadResponse> HeadActivityMonth(Guid userId, Guid dogId, [NullGuard] Date month, UtcTime ifModifiedSince = null)
        {
            var head = await ActivityService.HeadActivityMonth(userId, dogId, month.Value, ifModifiedSince?.ToDateTimeOffset());
            return head;
        }

        public virtual async Task<AlviVelApiResponse<List<ActivityDay>>> GetActivityDays(Guid userId, Guid dogId, [NullGuard] Date startDate, [NullGuard] Date endDate)
        {
            var days = await ActivityService.GetActivityDays(userId, dogId, startDate.Value, endDate.Value);
            return days;
        }

        /// <summary>
        /// Unlike the other Head methods, ifModifiedSince here has no default and is converted with
        /// ToDateTimeOffset rather than ?., so callers must supply a timestamp. A null would fail
        /// in this body before the service call.
        /// </summary>
        public virtual async Task<HeadResponse> HeadActivityDays(Guid userId, Guid dogId, [NullGuard] Date startDate, [NullGuard]Date endDate, [NullGuard] UtcTime ifModifiedSince)
        {
            var head = await ActivityService.HeadActivityDays(userId, dogId, startDate.Value, endDate.Value, ifModifiedSince.ToDateTimeOffset());
            return head;
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<ActivityBlock>>> GetActivityDay(Guid userId, Guid dogId, [NullGuard]Date date)
        {
            var blocks = await ActivityService.GetActivityDay(userId, dogId, date.Value);
            return blocks;
        }

        public virtual async Task<HeadResponse> HeadActivityDay(Guid userId, Guid dogId, [NullGuard] Date date, UtcTime ifModifiedSince = null)
        {
            var head = await ActivityService.HeadActivityDay(userId, dogId, date.Value, ifModifiedSince?.ToDateTimeOffset());
            return head;
        }

        /// <summary>
        /// Passes to ActivityService.Get, converting both bounds to DateTimeOffset in
        /// start-then-end order. Nothing here checks that startTime precedes endTime.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<List<ActivityBlock>>> GetActivityBlocks(Guid userId, Guid dogId, [NullGuard] UtcTime startTime, [NullGuard] UtcTime endTime)
        {
            var blocks = await ActivityService.Get(userId, dogId, startTime.ToDateTimeOffset(), endTime.ToDateTimeOffset());
            return blocks;
        }

        /// <summary>
        /// Passes to ActivityService.GetAverageDate despite the differing name, and converts its
        /// arguments the same way GetActivityBlocks does.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<List<ActivityBlock>>> GetAverageActivityBlocks(Guid userId, Guid dogId, [NullGuard] UtcTime startTime, [NullGuard] UtcTime endTime)
        {
            var blocks = await ActivityService.GetAverageDate(userId, dogId, startTime.ToDateTimeOffset(), endTime.ToDateTimeOffset());
            return blocks;
        }

        public virtual async Task<AlviVelApiResponse<List<StepBlockDto>>> GetStepBlocks(Guid userId, Guid dogId, [NullGuard] UtcTime startTime, [NullGuard] UtcTime endTime)
        {
            var blocks = await ActivityService.GetSteps(userId, dogId, startTime.ToDateTimeOffset(), endTime.ToDateTimeOffset());
            return blocks;
        }

        /// <summary>
        /// Takes the same arguments as GetStepBlocks but goes to GetStepsByTimestamps, so the two
        /// differ only in which service method interprets the range.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<List<StepBlockDto>>> GetStepBlocksByTimestamp(Guid userId, Guid dogId, [NullGuard] UtcTime startTime, [NullGuard] UtcTime endTime)
        {
            var blocks = await ActivityService.GetStepsByTimestamps(userId, dogId, startTime.ToDateTimeOffset(), endTime.ToDateTimeOffset());
            return blocks;
        }

        /// <summary>
        /// Takes no user or contract argument, so whatever scoping applies is decided by
        /// ClaimService.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<IEnumerable<Contract>>> GetContracts()
        {
            var contracts = await ClaimService.GetContracts();
            return contracts;
        }

        public virtual async Task<AlviVelApiResponse<Contract>> GetContract(Guid contractId)
        {
            var contract = await ClaimService.GetContract(contractId);
            return contract;
        }

        public virtual async Task<AlviVelApiResponse<ContractClaim>> CreateClaim(Guid contractId, [NullGuard] ContractClaim contractClaim)
        {
            var claim = await ClaimService.CreateClaim(contractId, contractClaim);
            return claim;
        }

        /// <summary>
        /// hardMatchOnly defaults to false and is passed through unchanged. Its filtering effect
        /// lives in ClaimService.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<IEnumerable<ContractClaim>>> GetClaims(Guid contractId, bool hardMatchOnly = false)
        {
            var claims = await ClaimService.GetClaims(contractId, hardMatchOnly);
            return claims;
        }

        /// <summary>
        /// Maps to ClaimService.GetClaim, scoped by both the contract id and the claim id.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<ContractClaim>> GetContractClaim(Guid contractId, Guid claimId)
        {
            var claim = await ClaimService.GetClaim(contractId, claimId);
            return claim;
        }

        /// <summary>
        /// Passes to ClaimService.ConnectToDog with the four ids in contract, claim, user, dog
        /// order. Because all four are Guid, a swapped argument would still compile, so the order
        /// must be kept by hand.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<ContractClaim>> ConnectClaim(Guid contractId, Guid claimId, Guid userId, Guid dogId)
        {
            var claim = await ClaimService.ConnectToDog(contractId, claimId, userId, dogId);
            return claim;
        }

        /// <summary>
        /// date is optional and, unlike in the activity methods, is passed as the Date object
        /// itself rather than its Value, so a null reaches the service unchanged.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<IEnumerable<ContractClaim>>> GetUnclaimedClaims(Date date = null)
        {
            var claims = await ClaimService.GetUnclaimed(date);
            return claims;
        }

        /// <summary>
        /// Both ids are nullable and forwarded as they are. Which combinations of nulls are
        /// accepted is not enforced in this method.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<IEnumerable<ContractClaim>>> GetClaimsByUserOrDog(Guid? userId, Guid? dogId)
        {
            var claims = await ClaimService.GetByUserOrDog(userId, dogId);
            return claims;
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<UserTraceEvent>>> GetAllEvents(Guid userId)
        {
            var events = await TelemetryService.GetAllUserEvents(userId);
            return events;
        }

        public virtual async Task<HeadResponse> HeadAllEvents(Guid userId, UtcTime ifModifiedSince = null)
        {
            var head = await TelemetryService.HeadAllEvents(userId, ifModifiedSince?.ToDateTimeOffset());
            return head;
        }

        public virtual async Task<AlviVelApiResponse<UserTraceEvent>> CreateUserEvent([NullGuard] UserTraceEvent userEvent)
        {
            var ev = await TelemetryService.CreateUserEvent(userEvent);
            return ev;
        }

        /// <summary>
        /// type is required while day defaults to null and is passed through as a Date, the same
        /// way GetClaimEvents handles its date.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<IEnumerable<UserTraceEvent>>> GetEvents(UserTraceEvent.TraceEventType type, Date day = null)
        {
            var events = await TelemetryService.GetUserEvents(type, day);
            return events;
        }

        public virtual async Task<AlviVelApiResponse<ClaimTraceEvent>> CreateClaimEvent([NullGuard]ClaimTraceEvent claimEvent)
        {
            var ev = await TelemetryService.CreateClaimEvent(claimEvent);
            return ev;
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<ClaimTraceEvent>>> GetClaimEvents(ClaimTraceEvent.ClaimTraceEventType type, Date date = null)
        {
            var events = await TelemetryService.GetClaimEvents(type, date);
            return events;
        }

        /// <summary>
        /// Returns the string-to-double map from TelemetryService.GetKPIs as received. It takes no
        /// arguments, so any filtering or time window is up to the service.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<Dictionary<string, double>>> GetKPIs()
        {
            var events = await TelemetryService.GetKPIs();
            return events;
        }
    }
}
