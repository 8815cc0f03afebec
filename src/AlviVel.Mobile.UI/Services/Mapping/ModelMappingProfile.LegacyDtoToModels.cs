/*
 * Registers AutoMapper maps that turn legacy server DTOs into the mobile app's model types: users,
 * addresses, dogs, breeds, monitors, activity blocks, days and months, and trace events. The maps
 * only take effect through a mapper built from the configuration passed in. Most maps copy the
 * server's LastModified into both the model's ServerModified and LastModified, so the two are
 * equal straight after mapping. The activity maps use UpdateTime for those fields instead.
 */
using AutoMapper;
using AlviVel.Common.Support.Life;
using DTO = AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using Dog = AlviVel.Mobile.Models.Dog;
using DogBreed = AlviVel.Mobile.Models.DogBreed;
using User = AlviVel.Mobile.Models.User;

namespace AlviVel.Mobile.UI.Services.Mapping
{
    using Monitor = AlviVel.Mobile.Models.Monitor;
    public static partial class ModelMappingProfile
    {
        /// <summary>
        /// Only adds map definitions to the given configuration expression. Members not named in a
        /// ForMember call are left to AutoMapper's usual matching by name.
        /// </summary>
        public static void LegacyDtoToModels(IMapperConfigurationExpression configuration)
        {
            // Null consent timestamps become UtcTime.Undefined rather than null. For example, a
            // user whose TermsOfUseAgreedToAt is null maps to TermsOfUseAgreedToAt ==
            // UtcTime.Undefined.
            configuration.CreateMap<DTO.User, User>()
                .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
                .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.PrivacyPolicyUnderstoodAt,
                    src => src.MapFrom(source => source.PrivacyPolicyUnderstoodAt ?? UtcTime.Undefined))
                .ForMember(dest => dest.TermsOfUseAgreedToAt,
                    src => src.MapFrom(source => source.TermsOfUseAgreedToAt ?? UtcTime.Undefined))
                .ForMember(dest => dest.MarketingConsentedToAt,
                    src => src.MapFrom(source => source.MarketingConsentedToAt ?? UtcTime.Undefined));

            // Uses the same timestamp pattern as User: LastModified fills both ServerModified and
            // LastModified, and CreatedAt is copied as is.
            configuration.CreateMap<DTO.Address, Models.Address>()
                .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
                .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified));

            // Every mapped Dog starts with IsDirty false, whatever the DTO holds. Breed is mapped
            // into DogBreed; if the two member types differ, AutoMapper needs a map between them,
            // such as the DogBreed map registered next.
            configuration.CreateMap<DTO.Dog, Dog>()
                .ForMember(dest => dest.IsDirty, src => src.MapFrom(source => false))
                .ForMember(dest => dest.DogBreed, src => src.MapFrom(source => source.Breed))
                .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
                .ForMember(dest => dest.MembershipId, src => src.MapFrom(source => source.MembershipId))
                .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.MembershipType, src => src.MapFrom(source => source.MembershipType))
                .ForMember(dest => dest.BirthDate, src => src.MapFrom(source => source.BirthDate));
            
            configuration.CreateMap<DTO.DogBreed, DogBreed>()
                .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
                .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified));

            // Besides the usual timestamps, the battery, hardware, firmware and Epoch values are
            // mapped explicitly by name.
            configuration.CreateMap<DTO.Monitor, Monitor>()
                .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
                .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.BatteryVoltage, src => src.MapFrom(source => source.BatteryVoltage))
                .ForMember(dest => dest.HardwareVersion, src => src.MapFrom(source => source.HardwareVersion))
                .ForMember(dest => dest.FirmwareVersion, src => src.MapFrom(source => source.FirmwareVersion))
                .ForMember(dest => dest.Epoch, src => src.MapFrom(source => source.Epoch));
            
            // UpdateTime fills all three timestamps, so CreatedAt holds the last update time
            // rather than a creation time. Pottering and AdjustedResting are ignored. A new object
            // keeps their defaults, and configuration validation does not report them as unmapped.
            configuration.CreateMap<DTO.ActivityBlock, Models.ActivityBlock>()
                .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.UpdateTime))
                .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.UpdateTime))
                .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.UpdateTime))
                .ForMember(dest => dest.DataTime, src => src.MapFrom(source => source.DataTime))
                .ForMember(dest => dest.KnownPottering, src => src.MapFrom(source => source.KnownPottering))
                .ForMember(dest => dest.Pottering, config => config.Ignore())
                .ForMember(dest => dest.AdjustedResting, config => config.Ignore());

            // Unlike ActivityBlock, this map gives no rule for CreatedAt, so that member falls
            // back to matching by name.
            configuration.CreateMap<DTO.ActivityDay, Models.ActivityDay>()
                .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.UpdateTime))
                .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.UpdateTime))
                .ForMember(dest => dest.Date, src => src.MapFrom(source => source.Date));

            // Follows the same rules as ActivityDay: UpdateTime fills ServerModified and
            // LastModified, and Date is copied.
            configuration.CreateMap<DTO.ActivityMonth, Models.ActivityMonth>()
                .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.UpdateTime))
                .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.UpdateTime))
                .ForMember(dest => dest.Date, src => src.MapFrom(source => source.Date));
            
            // Only Timestamp is named here; every other member relies on matching by name.
            configuration.CreateMap<DTO.UserTraceEvent, Models.UserTraceEvent>()
                .ForMember(dest => dest.Timestamp, src => src.MapFrom(source => source.Timestamp));
        }
    }
}
