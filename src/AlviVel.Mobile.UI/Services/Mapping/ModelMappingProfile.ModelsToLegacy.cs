/*
 * Registers AutoMapper type maps that turn the app's stored models into legacy DTOs, and that
 * convert step blocks between the stored model and the legacy domain type in both directions. Each
 * of the two static methods only adds maps to the configuration expression it is given. A caller
 * must run them while the mapper configuration is being built, before any mapping takes place.
 * Destination members not named here are filled by AutoMapper's usual same-name matching.
 */
using AutoMapper;
using AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Models;
using AlviVel.Common.Legacy.Domain;
using LegacyUser = AlviVel.Common.Legacy.DTO.User;
using LegacyDog = AlviVel.Common.Legacy.DTO.Dog;
using LegacyMonitor = AlviVel.Common.Legacy.DTO.Monitor;
using LegacyActivityBlock = AlviVel.Common.Legacy.DTO.ActivityBlock;
using LegacyActivityDay = AlviVel.Common.Legacy.DTO.ActivityDay;
using LegacyActivityMonth = AlviVel.Common.Legacy.DTO.ActivityMonth;
using LegacyUserTraceEvent = AlviVel.Common.Legacy.DTO.UserTraceEvent;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Mapping
{
    using Monitor = AlviVel.Mobile.Models.Monitor;
    public static partial class ModelMappingProfile
    {
        public static void ModelsToLegacyDto(IMapperConfigurationExpression configuration)
        {
            // The three consent timestamps can be null on the source. A null value becomes
            // UtcTime.Undefined, so the legacy user always gets a time value.
            configuration.CreateMap<User, LegacyUser>()
                .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
                .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.PrivacyPolicyUnderstoodAt, src => src.MapFrom(source => source.PrivacyPolicyUnderstoodAt ?? Common.Time.UtcTime.Undefined))
                .ForMember(dest => dest.TermsOfUseAgreedToAt, src => src.MapFrom(source => source.TermsOfUseAgreedToAt ?? Common.Time.UtcTime.Undefined))
                .ForMember(dest => dest.MarketingConsentedToAt, src => src.MapFrom(source => source.MarketingConsentedToAt ?? Common.Time.UtcTime.Undefined));

            // Breed is read from DogBreed and converted by the breed map registered below.
            // LastSettingsChange ignores the source and is always set to UtcTime.Undefined.
            configuration.CreateMap<Dog, LegacyDog>()
                .ForMember(dest => dest.Breed, src => src.MapFrom(source => source.DogBreed))
                .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
                .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.BirthDate, src => src.MapFrom(source => source.BirthDate))
                .ForMember(dest => dest.MembershipId, src => src.MapFrom(source => source.MembershipId))
                .ForMember(dest => dest.MembershipType, src => src.MapFrom(source => source.MembershipType))
                .ForMember(dest => dest.LastSettingsChange, src => src.MapFrom(source => Common.Time.UtcTime.Undefined));

            // The Dog map above uses this map to convert its nested breed object into the legacy
            // breed type.
            configuration.CreateMap<DogBreed, AlviVel.Common.Legacy.DTO.DogBreed>();

            // Model has no same-named source member, so it is taken from ModelVersion.
            configuration.CreateMap<Monitor, LegacyMonitor>()
                .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
                .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.Epoch, src => src.MapFrom(source => source.Epoch))
                .ForMember(dest => dest.Model, config => config.MapFrom(source => source.ModelVersion));

            // UpdateTime takes the source's LastModified. Pottering and AdjustedResting are
            // ignored, so they keep their default values and are not reported as unmapped.
            configuration.CreateMap<ActivityBlock, LegacyActivityBlock>()
                .ForMember(dest => dest.UpdateTime, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.DataTime, src => src.MapFrom(source => source.DataTime))
                .ForMember(dest => dest.Pottering, config => config.Ignore())
                .ForMember(dest => dest.AdjustedResting, config => config.Ignore());

            configuration.CreateMap<ActivityDay, LegacyActivityDay>()
                .ForMember(dest => dest.Date, src => src.MapFrom(source => source.Date));

            configuration.CreateMap<ActivityMonth, LegacyActivityMonth>()
                .ForMember(dest => dest.Date, src => src.MapFrom(source => source.Date));

            configuration.CreateMap<UserTraceEvent, LegacyUserTraceEvent>()
                .ForMember(dest => dest.Timestamp, src => src.MapFrom(source => source.Timestamp));
        }

        /// <summary>
        /// Maps step blocks to and from the legacy domain StepBlock, which is built through its
        /// constructor rather than by setting properties.
        /// </summary>
        public static void ModelToLegacyDomain(IMapperConfigurationExpression configuration)
        {
            // The constructor arguments are passed by position, so their order must match the
            // StepBlock constructor.
            configuration.CreateMap<StepBlockModel, StepBlock>()
                .ConstructUsing(src => new StepBlock(src.DogId, src.MonitorId, src.DataTime, src.CumulativeStepCount, src.SecondsSinceEpoch, src.CreatedAt, src.ServerTimestamp));
            // The reverse map reads DogId from the nested Id of the domain block rather than from
            // a top-level property.
            configuration.CreateMap<StepBlock, StepBlockModel>()
                .ForMember(dest => dest.DogId, src => src.MapFrom(source => source.Id.DogId))
                .ForMember(dest => dest.DataTime, src => src.MapFrom(source => source.DataTime))
                .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt));
        }
    }
}
