/*
 * Reads the time series of occurrences recorded for a parent's property, with the parent given
 * either as an object or by id and type, and either whole or limited to a UTC range.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;
using AlviVel.Common.Collections;
using AlviVel.Common.DataSync;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Ranges;
using AlviVel.Maybe;

namespace AlviVel.Sdk.Parts
{
    public interface IOccurrenceSdkPart
    {
        Task<TimeSeries<T, Occurrence<T>>> Get<T>(IIdentifiable parent, PropertyName propertyName);
        /// <summary>
        /// The parent type is a type argument because only its id is passed.
        /// </summary>
        Task<TimeSeries<T, Occurrence<T>>> Get<T, TParent>(Guid parentId, PropertyName propertyName) where TParent : IIdentifiable;
        Task<TimeSeries<T, Occurrence<T>>> Get<T>(IIdentifiable parent, UtcTimeRange range, PropertyName propertyName);
        Task<TimeSeries<T, Occurrence<T>>> Get<T, TParent>(Guid parentId, UtcTimeRange range, PropertyName propertyName) where TParent : IIdentifiable;
    }
}
