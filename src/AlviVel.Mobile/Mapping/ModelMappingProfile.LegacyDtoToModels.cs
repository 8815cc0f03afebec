/*
 * Registers AutoMapper maps from the legacy DTO types to the mobile model types on a configuration
 * expression the caller passes in. These maps must be added before the mapper is built from that
 * configuration. Each map sets the model's server-modified time from the DTO's LastModified or
 * UpdateTime. Members not listed are left to AutoMapper's name matching.
 */
using AutoMapper;
using AlviVel.Mobile.Models;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Mapping
{
	public static partial class ModelMappingProfile
	{
		/// <summary>
		/// Only adds map definitions and keeps no state, so each call on a new configuration
		/// expression registers the same nine maps.
		/// </summary>
		public static void LegacyDtoToModels(IMapperConfigurationExpression configuration)
		{
			// ServerModified and LastModified both come from the DTO's LastModified. A null
			// consent or policy time becomes UtcTime.Undefined, so the model holds that sentinel
			// instead of null.
			configuration.CreateMap<AlviVel.Common.Legacy.DTO.User, Models.User>()
						 .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.LastModified))
                         .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
                         .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified))
				         .ForMember(dest => dest.PrivacyPolicyUnderstoodAt, src => src.MapFrom(source => source.PrivacyPolicyUnderstoodAt ?? UtcTime.Undefined))
				         .ForMember(dest => dest.TermsOfUseAgreedToAt, src => src.MapFrom(source => source.TermsOfUseAgreedToAt ?? UtcTime.Undefined))
				         .ForMember(dest => dest.MarketingConsentedToAt, src => src.MapFrom(source => source.MarketingConsentedToAt ?? UtcTime.Undefined));
			
			// IsDirty is forced to false, so a dog built from a DTO starts with no unsaved local
			// changes. The DTO's Breed fills DogBreed because the names differ.
			configuration.CreateMap<AlviVel.Common.Legacy.DTO.Dog, Models.Dog>()
		              .ForMember(dest => dest.IsDirty, src => src.MapFrom(source => false))
		              .ForMember(dest => dest.DogBreed, src => src.MapFrom(source => source.Breed))
		              .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.LastModified))
                      .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
                      .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified))
		              .ForMember(dest => dest.BirthDate, src => src.MapFrom(source => source.BirthDate));
			
			// Same timestamp rule as the user and dog maps: the server time is the DTO's
			// LastModified.
			configuration.CreateMap<AlviVel.Common.Legacy.DTO.DogBreed, Models.DogBreed>()
			          .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.LastModified))
                      .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
                      .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified));

			// Epoch is named explicitly even though the source and destination names match.
			configuration.CreateMap<AlviVel.Common.Legacy.DTO.Monitor, Models.Monitor>()
						.ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.LastModified))
						.ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
						.ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified))
			            .ForMember(dest => dest.Epoch, src => src.MapFrom(source => source.Epoch));
			
			// The block DTO has one UpdateTime, which fills all three model timestamps. Pottering
			// and AdjustedResting are ignored and keep whatever value the model object already
			// holds.
			configuration.CreateMap<AlviVel.Common.Legacy.DTO.ActivityBlock, Models.ActivityBlock>()
						 .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.UpdateTime))
						 .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.UpdateTime))
						 .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.UpdateTime))
						 .ForMember(dest => dest.DataTime, src => src.MapFrom(source => source.DataTime))
                         .ForMember(dest => dest.Pottering, config => { config.Ignore(); })
                         .ForMember(dest => dest.AdjustedResting, config => { config.Ignore(); });
			
			// Only UpdateTime feeds the timestamps. CreatedAt is not set here and depends on name
			// matching.
			configuration.CreateMap<AlviVel.Common.Legacy.DTO.ActivityDay, Models.ActivityDay>()
		              .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.UpdateTime))
		              .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.UpdateTime))
		              .ForMember(dest => dest.Date, src => src.MapFrom(source => source.Date));
			
			// Same pattern as the day map, for monthly totals.
			configuration.CreateMap<AlviVel.Common.Legacy.DTO.ActivityMonth, Models.ActivityMonth>()
			             .ForMember(dest => dest.ServerModified, src => src.MapFrom(source => source.UpdateTime))
			             .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.UpdateTime))
			             .ForMember(dest => dest.Date, src => src.MapFrom(source => source.Date));
            
            // Only Timestamp is mapped explicitly. Every other member relies on AutoMapper
            // matching names.
            configuration.CreateMap<AlviVel.Common.Legacy.DTO.UserTraceEvent, Models.UserTraceEvent>()
                         .ForMember(dest => dest.Timestamp, src => src.MapFrom(source => source.Timestamp));
		}
	}
}
