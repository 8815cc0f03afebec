/*
 * Registers AutoMapper maps that carry mobile client models to legacy DTOs, and that convert step
 * blocks between the mobile database model, the legacy DTO and the legacy domain type. Each public
 * method takes the same configuration expression and only adds maps to it, so callers can apply
 * any combination while building one mapper configuration. The private helpers build the domain
 * value objects these conversions use: traceable timestamps, weights in a chosen unit, dog
 * settings and optional baseline or ideal weights.
 */
using System;
using AutoMapper;
using AlviVel.Common.Basic;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Shared;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.Database.Models;
using AlviVel.Mobile.Models;
using StepBlock = AlviVel.Common.Legacy.Domain.StepBlock;
using StepBlockDto = AlviVel.Common.Legacy.DTO.StepBlockDto;
using StepBlockModel = AlviVel.Mobile.Database.Models.StepBlockModel;
using DtoUser = AlviVel.Common.Legacy.DTO.User;
using MUser = AlviVel.Mobile.Models.User;
using DtoDog = AlviVel.Common.Legacy.DTO.Dog;
using MDog = AlviVel.Mobile.Models.Dog;
using UnitOfMeasure = AlviVel.Common.UnitOfMeasure;
using AlviVel.Common.Interfaces.Timestamp;

namespace AlviVel.Mobile.Mapping
{
    /// <summary>
    /// Mapping configuration for migration of client domain objects to the legacy DTOs.
    /// </summary>
    public static partial class ModelMappingProfile
    {
        /// <summary>
        /// One-way maps from mobile models to legacy DTOs; members not named in a ForMember call
        /// are filled by AutoMapper's usual same-name matching.
        /// </summary>
        public static void ModelsToLegacyDto(IMapperConfigurationExpression configuration)
        {
            // The three consent times are nullable on the model; a missing one becomes
            // UtcTime.Undefined, so a user who never consented to marketing gets
            // MarketingConsentedToAt equal to UtcTime.Undefined rather than null.
            configuration
               .CreateMap<MUser, DtoUser>()
               .ForMember(dest => dest.CreatedAt, config => config.MapFrom(source => source.CreatedAt))
               .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified))
               .ForMember(dest => dest.PrivacyPolicyUnderstoodAt, src => src.MapFrom(source => source.PrivacyPolicyUnderstoodAt ?? UtcTime.Undefined))
               .ForMember(dest => dest.TermsOfUseAgreedToAt, src => src.MapFrom(source => source.TermsOfUseAgreedToAt ?? UtcTime.Undefined))
               .ForMember(dest => dest.MarketingConsentedToAt, src => src.MapFrom(source => source.MarketingConsentedToAt ?? UtcTime.Undefined));

            // The model's DogBreed has a different name from the DTO's Breed, so it needs an
            // explicit mapping.
            configuration
               .CreateMap<MDog, DtoDog>()
               .ForMember(dest => dest.Breed, src => src.MapFrom(source => source.DogBreed))
               .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
               .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified))
               .ForMember(dest => dest.BirthDate, src => src.MapFrom(source => source.BirthDate));

            configuration
                .CreateMap<AlviVel.Mobile.Models.Monitor, AlviVel.Common.Legacy.DTO.Monitor>()
                .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt))
                .ForMember(dest => dest.LastModified, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.Epoch, src => src.MapFrom(source => source.Epoch));

            // The model's LastModified feeds the DTO's UpdateTime; Pottering and AdjustedResting
            // are ignored, so AutoMapper never writes them and they keep the DTO's own defaults.
            configuration
                .CreateMap<AlviVel.Mobile.Models.ActivityBlock, AlviVel.Common.Legacy.DTO.ActivityBlock>()
                .ForMember(dest => dest.UpdateTime, src => src.MapFrom(source => source.LastModified))
                .ForMember(dest => dest.DataTime, src => src.MapFrom(source => source.DataTime))
                        .ForMember(dest => dest.Pottering, src => src.Ignore())
                .ForMember(dest => dest.AdjustedResting, src => src.Ignore());

            configuration
                .CreateMap<AlviVel.Mobile.Models.ActivityDay, AlviVel.Common.Legacy.DTO.ActivityDay>()
                .ForMember(dest => dest.Date, src => src.MapFrom(source => source.Date));

            configuration
                .CreateMap<AlviVel.Mobile.Models.ActivityMonth, AlviVel.Common.Legacy.DTO.ActivityMonth>()
                .ForMember(dest => dest.Date, src => src.MapFrom(source => source.Date));

            configuration
                .CreateMap<AlviVel.Mobile.Models.UserTraceEvent, AlviVel.Common.Legacy.DTO.UserTraceEvent>()
                .ForMember(dest => dest.Timestamp, src => src.MapFrom(source => source.Timestamp));
        }

        /// <summary>
        /// Maps in both directions between the database step block model and the legacy domain
        /// StepBlock.
        /// </summary>
        public static void ModelToLegacyDomain(IMapperConfigurationExpression configuration)
        {
            // ConstructUsing makes AutoMapper build the domain object through this seven-argument
            // constructor instead of needing a parameterless one.
            configuration
                .CreateMap<StepBlockModel, StepBlock>()
                .ConstructUsing(src => new StepBlock(src.DogId, src.MonitorId, src.DataTime, src.CumulativeStepCount, src.SecondsSinceEpoch, src.CreatedAt, src.ServerTimestamp));

            // StepBlock keeps the dog id inside its Id, so the flat DogId on the model is read
            // from Id.DogId.
            configuration
               .CreateMap<StepBlock, StepBlockModel>()
               .ForMember(dest => dest.DogId, src => src.MapFrom(source => source.Id.DogId))
               .ForMember(dest => dest.DataTime, src => src.MapFrom(source => source.DataTime))
               .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt));
        }

        /// <summary>
        /// Same pair of directions as above, but between the legacy DTO and the domain StepBlock;
        /// the DTO-to-domain direction hands the whole DTO to a StepBlock constructor.
        /// </summary>
        public static void LegacyDtoToLegacyDomain(IMapperConfigurationExpression configuration)
        {
            configuration
                .CreateMap<StepBlockDto, StepBlock>()
                .ConstructUsing(src => new StepBlock(src));

            configuration
               .CreateMap<StepBlock, StepBlockDto>()
               .ForMember(dest => dest.DogId, src => src.MapFrom(source => source.Id.DogId))
               .ForMember(dest => dest.DataTime, src => src.MapFrom(source => source.DataTime))
               .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt));

        }

        /// <summary>
        /// Wraps the time with ApplicationComponent.Mobile as the component the timestamp is traced
        /// to.
        /// </summary>
        private static ITraceableTimestamp CreateTimestamps(UtcTime utcTime)
        {
            return new TraceableTimestamp(ApplicationComponent.Mobile, utcTime);
        }

        /// <summary>
        /// With no set date there is no baseline; otherwise kg is always read as kilograms, e.g.
        /// (date, 12.5) gives a 12.5 kg baseline dated on that date.
        /// </summary>
        private static Maybe<BaselineWeight> CreateBaselineWeight(Date set, double kg)
        {
            if (set == null) return Maybe<BaselineWeight>.Nothing;

            return new BaselineWeight(UnitOfMeasure.Weight.From(WeightUnit.Kilogram, kg), set).ToMaybe();
        }

        /// <summary>
        /// Only Kilogram is kept as is; any other unit is treated as pounds, so (Pound, 20) and any
        /// non-kilogram unit with 20 both give 20 lb.
        /// </summary>
        private static Weight CreateWeight(WeightUnit unit, double weight)
        {
            return unit.Equals(WeightUnit.Kilogram)
                ? UnitOfMeasure.Weight.From(WeightUnit.Kilogram, weight)
                : UnitOfMeasure.Weight.From(WeightUnit.Pound, weight);
        }

        /// <summary>
        /// Returns the weight as a bare number in the dog's display unit; any unit except Kilogram
        /// yields pounds, so a 10 kg dog set to pounds returns about 22.05.
        /// </summary>
        private static double CreateLegacyWeight(DogBasic dog)
        {
             return !dog.Settings.WeightUnit.Equals(WeightUnit.Kilogram)
                 ? dog.Weight.In(WeightUnit.Pound)
                 : dog.Weight.In(WeightUnit.Kilogram);
        }

        /// <summary>
        /// The activity goal override is filled only when IsOverriden() reports one; the stride
        /// length override is always Nothing.
        /// </summary>
        private static DogSettingsBasic CreateSettings(MDog dog)
        {
            var settings = new DogSettingsBasic
            { 
                Id = dog.Id,
                Modified = CreateTimestamps(dog.LastModified),
                Created = CreateTimestamps(dog.CreatedAt),
                WeightUnit = dog.WeightUnit_Common,
                TimeZoneName = new TimeZoneName(dog.IanaTimeZoneName),
                OverriddenActivityGoalInMinutes = dog.IsOverriden() ? dog.OverridenGoal.ToMaybe() : Maybe<int>.Nothing,
                OverriddenStrideLengthInMetres = Maybe<double>.Nothing,
            };
            return settings;
        }

        /// <summary>
        /// An ideal weight exists only when its set date is neither null nor Date.Undefined.
        /// </summary>
        private static Maybe<IdealWeight> CreateIdealWeight(MDog dog)
        {
            if (dog.IdealWeightSetAtDate != null && dog.IdealWeightSetAtDate != Date.Undefined)
            {
                // The baseline is always built in kilograms from InitialWeightKg, whatever unit
                // the dog uses.
                var baseline = UnitOfMeasure.Weight.From(WeightUnit.Kilogram, dog.InitialWeightKg);
                return new IdealWeight(CreateWeight(dog.WeightUnit_Common, dog.IdealWeightKg), dog.IdealWeightSetAtDate, baseline, dog.ProportionalWeeklyChange).ToMaybe();
            }
            return Maybe<IdealWeight>.Nothing;
        }
    }
}
