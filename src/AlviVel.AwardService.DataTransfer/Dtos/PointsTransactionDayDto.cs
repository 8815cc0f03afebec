/*
 * Models a day as a list of point transactions with a label and a date; opt-in serialization
 * writes it as a JSON object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.Time;

namespace AlviVel.AwardService.DataTransfer.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PointsTransactionDayDto : List<PointsTransactionDto>
    {
        [JsonProperty]
        public string DayText { get; set; }
        [JsonProperty]
        public Date Time { get; set; }

        /// <summary>
        /// The setter appends to items already present and skips null; the getter returns a copied
        /// array.
        /// </summary>
        [JsonProperty]
        public PointsTransactionDto[] PointsTransactions
        {
            get => ToArray();
            set
            {
                if (value != null)
                    AddRange(value);
            }
        }
    }
}
