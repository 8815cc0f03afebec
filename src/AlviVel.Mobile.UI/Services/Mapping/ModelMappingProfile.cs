/*
 * Gathers AutoMapper configuration actions, plus a SQLite profile, into one array for setting up a
 * mapper.
 */
using System;
using AutoMapper;
using AlviVel.Mobile.Client.SqLite;

namespace AlviVel.Mobile.UI.Services.Mapping
{
    public static partial class ModelMappingProfile
    {
        /// <summary>
        /// Each read builds a new array, so changing one copy leaves the others untouched.
        /// </summary>
        public static Action<IMapperConfigurationExpression>[] AppModelMappingProfiles =>
            new Action<IMapperConfigurationExpression>[]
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
