using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models.Base;

namespace AlviVel.Mobile.Models.Extensions
{
    public static class BaseModelExtensions
    {
        /// <summary>
        /// To the auditable dto.
        /// </summary>
        /// <typeparam name="TDest">The type of the dest.</typeparam>
        /// <typeparam name="TSrc">The type of the source.</typeparam>
        /// <param name="src">The source.</param>
        /// <param name="mapper">The mapper.</param>
        /// <returns>   
        /// TDest
        /// </returns>
        public static TDest ToAuditableDto<TDest, TSrc>(this TSrc src, IMap mapper)
            where TDest : BaseAuditDTO, new()
            where TSrc : BaseModel, new()
        {
            return mapper.MapTo<TDest>(src);
        }

        /// <summary>
        /// Updates the and apply time stamps.
        /// </summary>
        /// <typeparam name="TBaseModel">The type of the base model.</typeparam>
        /// <param name="newBaseModel">The new base model.</param>
        /// <param name="originalBaseModel">The original base model.</param>
        /// <param name="timeNow">The time now.</param>
        /// <returns>TBaseModel</returns>
        /// <exception cref="System.ArgumentNullException">timeNow</exception>
        public static TBaseModel UpdateAndApplyTimeStamps<TBaseModel>(this TBaseModel newBaseModel, TBaseModel originalBaseModel, ITimeNow timeNow)
            where TBaseModel : BaseModel, new()
        {
            // A null new model is replaced with a new empty one.
            if (newBaseModel == null)
                newBaseModel = new TBaseModel();

            // With no original there is nothing to carry over, so the timestamps are left
            // unchanged.
            if (originalBaseModel == null)
                return newBaseModel;

            if (timeNow == null)
                throw new ArgumentNullException(nameof(timeNow));

            // Server and creation times are kept from the original, and only LastModified is moved
            // to now.
            newBaseModel.ServerModified = originalBaseModel.ServerModified;
            newBaseModel.CreatedAt = originalBaseModel.CreatedAt;
            newBaseModel.LastModified = timeNow.UtcNow;
            return newBaseModel;
        }

        /// <summary>
        /// Updates the and apply time stamps.
        /// </summary>
        /// <typeparam name="TBaseModel">The type of the base model.</typeparam>
        /// <param name="newBaseModels">The new base models.</param>
        /// <param name="originalBaseModel">The original base model.</param>
        /// <param name="timeNow">The time now.</param>
        public static IEnumerable<TBaseModel> UpdateAndApplyTimeStamps<TBaseModel>(this IEnumerable<TBaseModel> newBaseModels, TBaseModel originalBaseModel, ITimeNow timeNow)
            where TBaseModel : BaseModel, new()
        {
            // A null sequence gives an empty result.
            if (newBaseModels == null)
                newBaseModels = new List<TBaseModel>();

            // The result is evaluated lazily, so the timestamps are applied on each enumeration,
            // and a null timeNow throws only at that point.
            return newBaseModels.Select(nbm => nbm.UpdateAndApplyTimeStamps(originalBaseModel, timeNow));
        }
    }
}
