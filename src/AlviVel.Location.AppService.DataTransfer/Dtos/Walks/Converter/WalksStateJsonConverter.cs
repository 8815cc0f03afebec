/*
 * Reads and writes WalkHistoryState polymorphically by mapping each known subclass to a type-name
 * string through the base PolymorphicJsonConverter.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlviVel.Common.Serialisation;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks.Lists;
using Unrecognised = AlviVel.Location.AppService.DataTransfer.Dtos.Walks.WalkHistoryState.Unrecognised;

namespace AlviVel.Location.AppService.DataTransfer.Dtos.Walks.Converter
{
    public class WalksStateJsonConverter : PolymorphicJsonConverter<WalkHistoryState>
    {
        /// <summary>
        /// Supplies a new Unrecognised instance on each access as the base converter's fallback
        /// value.
        /// </summary>
        protected override WalkHistoryState Fallback => new Unrecognised();

        /// <summary>
        /// Only HasWalks and NoWalksRecorded are mapped, and a new dictionary is built on each
        /// access.
        /// </summary>
        protected override Dictionary<Type, string> TypeNames =>
            new Dictionary<Type, string>
            {
                {typeof(WalkHistoryState.HasWalks), "HasWalks"},
                {typeof(WalkHistoryState.NoWalksRecorded), "NoWalksRecorded"}
            };
    }
}
