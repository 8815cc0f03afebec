/*
 * Gathers the mobile app's AutoMapper configuration callbacks into one array, joining this class's
 * legacy-model, DTO and domain conversions with the SQLite client's basic profile, so a caller can
 * apply each one to a mapper configuration.
 */
namespace AlviVel.Mobile.Mapping
{
    using System;

    using AutoMapper;

    using AlviVel.Common.Client.SQLite;

    public static partial class ModelMappingProfile
    {
        #region Public Properties

        public static Action<IMapperConfigurationExpression>[] AppModelMappingProfiles
        {
            get
            {
                // A new array is built on every read, so a caller that changes or reorders its
                // entries does not affect what later callers get.
                return new Action<IMapperConfigurationExpression>[]
                    {
                        LegacyModelsToCommon,
                        LegacyDtoToModels,
                        ModelsToLegacyDto,
                        ModelToLegacyDomain,
                        LegacyDtoToLegacyDomain,
                        SqLiteMappingProfile.Basic
                    };
            }
        }

        #endregion
    }
}
