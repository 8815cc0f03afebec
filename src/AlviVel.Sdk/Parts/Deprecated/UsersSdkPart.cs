/*
 * Serves users through a legacy backend. Each supported call converts between the domain User and
 * the legacy user DTO with LegacyMapper, delegates to the legacy adapter and logs debug entries on
 * the way. Create and both Get overloads are implemented. Update, the time-series Get and
 * DeleteRange check their arguments and then throw NotSupportedException. The class is marked
 * obsolete in favour of DomainSdkPart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AlviVel.Common.Collections;
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Extensions;
using AlviVel.Common.Logging;
using AlviVel.Common.Mapping;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.UpdateTracking;
using AlviVel.Sdk.Parts.Legacy;
using LegacyUser = AlviVel.Common.Legacy.DTO.User;

namespace AlviVel.Sdk.Parts.Deprecated
{
    
    [Obsolete("Use DomainSdkPart.")]
    public class UsersSdkPart : SdkPart, IValvoLiodkPart<User>
    {
        /// <summary>
        /// Performs the legacy calls; its results expose Failed, Error and Data, which this class
        /// unwraps.
        /// </summary>
        private readonly ILegacySdkPart<LegacyUser> _legacyAdapter;

        private readonly LegacyMapper _legacyMapper;

        private readonly ILogger _logger;

        /// <summary>
        /// All three dependencies are required; a null one throws ArgumentNullException before any
        /// field is set.
        /// </summary>
        public UsersSdkPart(LegacyMapper legacyMapper, ILogger logger, ILegacySdkPart<LegacyUser> legacyAdapter)
        {
            if (legacyMapper == null)
                throw new ArgumentNullException(nameof(legacyMapper));
            if (logger == null)
                throw new ArgumentNullException(nameof(logger));
            if (legacyAdapter == null)
                throw new ArgumentNullException(nameof(legacyAdapter));
            _legacyAdapter = legacyAdapter;
            _legacyMapper = legacyMapper;
            _logger = logger;
        }

        public async Task<Result<User>> Create(IBuilder<User> builder)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));
            // The builder is built once and mapped to the legacy shape for sending. On success,
            // the adapter's returned data, not the input user, is mapped back, so values set on
            // the service side reach the caller.
            var user = builder.Build();
            var legacyUser = _legacyMapper.ToLegacyUser(user);
            _logger.Log(LogEntry.Debug(this, LogData.Create("Creating User : ", legacyUser)));
            var result = await _legacyAdapter.Create(legacyUser);
            // A failed legacy result is logged and its error is passed through unchanged as a
            // failed Result<User>.
            if (result.Failed)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create("Create User Failed. ", result.Error.Value)));
                return Result<User>.Failure(result.Error.Value);
            }
            _logger.Log(LogEntry.Debug(this, LogData.Create("Create User Succeeded. ", result.Data.Value)));
            return Result.Success(_legacyMapper.ToDomainUser(result.Data.Value));
        }

        public async Task<Result<List<User>>> Get()
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create("Getting All Users. ")));
            var result = await _legacyAdapter.Get();
            var users = result.Data.Value.Select(legacyDog => _legacyMapper.ToDomainUser(legacyDog));
            _logger.Log(LogEntry.Debug(this, LogData.Create("Get All Users Result Returned : ", users)));
            return Result.Success(users.ToList());
        }

        public async Task<Result<User>> Get(Guid id)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create("Getting User with id : ", id)));
            var result = await _legacyAdapter.Get(id);
            // The legacy data is mapped straight into a successful Result<User>.
            return Result.Success(_legacyMapper.ToDomainUser(result.Data.Value));
        }

        public Task<Result<Update<User>>> Update(User initial, Func<User,TrackingUpdater,Result<Update<User>>> updateOperation, UpdateOptions options = UpdateOptions.None)
        {
            if(initial == null)
                throw new ArgumentNullException(nameof(initial));
            if(updateOperation == null)
                throw new ArgumentNullException(nameof(updateOperation));
            // Argument checks come first, so null arguments surface as ArgumentNullException
            // rather than NotSupportedException.
            throw new NotSupportedException();
        }

        public Task<Result<TimeSeries<TRes,Occurrence<TRes>>>> Get<TRes>(User domain, Expression<Func<User,TRes>> member, UtcTimeRange range)
        {
            if(domain == null)
                throw new ArgumentNullException(nameof(domain));
            if(member == null)
                throw new ArgumentNullException(nameof(member));
            if(range == null)
                throw new ArgumentNullException(nameof(range));
            // Every non-null call ends here; no time series is ever returned.
            throw new NotSupportedException();
        }

        public Task<Result> DeleteRange<TOccurrence>(User domain, Expression<Func<Dog,TOccurrence>> member, IEnumerable<IOccurrence<TOccurrence>> occurrences)
        {
            if(domain == null)
                throw new ArgumentNullException(nameof(domain));
            if(member == null)
                throw new ArgumentNullException(nameof(member));
            if(occurrences == null)
                throw new ArgumentNullException(nameof(occurrences));
            // As with Update, valid arguments always reach this NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
