/*
 * Wraps the walk history state, whose concrete type comes from a small hierarchy nested in
 * WalkHistoryState. Recognised states carry a membership flag; NoWalksRecorded adds an advert
 * flag, and HasWalks adds a list of months. The property's converter writes and reads the subclass
 * by name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks.Converter;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks.Lists;
using AlviVel.Maybe;

namespace AlviVel.Location.AppService.DataTransfer.Dtos.Walks
{
    public class WalkHistoryDto
    {
        public WalkHistoryDto(WalkHistoryState walkHistoryState)
        {
            WalkHistoryState = walkHistoryState;
        }

        /// <summary>
        /// The declared type is abstract, so without this converter Json.NET could not choose a
        /// subclass when reading.
        /// </summary>
        [JsonConverter(typeof(WalksStateJsonConverter))] 
        public WalkHistoryState WalkHistoryState { get; }
    }

    public abstract class WalkHistoryState
    {
        protected WalkHistoryState()
        {
        }
        /// <summary>
        /// Absent from the converter's type-name map; it is produced as the converter's fallback.
        /// </summary>
        public sealed class Unrecognised: WalkHistoryState
        {
        }

        public class Recognised : WalkHistoryState
        {
            public bool HasMembership { get; }
            
            public Recognised(bool hasMembership)
            {
                HasMembership = hasMembership;
            }
        }
        
        public class NoWalksRecorded : Recognised
        {
            public NoWalksRecorded(bool hasMembership, bool showWalksAdvert) : base(hasMembership)
            {
                ShowWalksAdvert = showWalksAdvert;
            }

            public bool ShowWalksAdvert { get; }
        }

        public class HasWalks: Recognised
        {
            public HasWalks(bool hasMembership, List<MonthOfWalks> months) : base(hasMembership)
            {
                Months = months;
            }

            public List<MonthOfWalks> Months { get; }
        }
    }
}
