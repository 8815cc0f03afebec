/*
 * Builds the app's single static AutoMapper configuration. It maps local models such as users,
 * dogs, breeds and monitors to their basic shared types, and step blocks to a local model and a
 * transfer object. Most custom rules wrap raw fields in small value types, such as names,
 * non-empty strings, ranges and addresses. Create must run before any Mapper.Map call that relies
 * on these maps.
 */
using AutoMapper;
using AlviVel.Common.Basic;
using AlviVel.Common.Enums;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.Database.Models;
using AlviVel.Mobile.Models.Base;

namespace AlviVel.Mobile.Mapping
{
    public static partial class ModelMappingProfile
    {
        #region Methods

        public static void Create()
        {
            Mapper.Initialize(cfg =>
             {
                // Only properties whose getter is public or protected internal
                // (IsFamilyOrAssembly) are mapped, so properties with private, protected-only or
                // internal-only getters are skipped.
                cfg.ShouldMapProperty = pi => pi.GetMethod.IsPublic || pi.GetMethod.IsFamilyOrAssembly;

                // FullName is put together from the separate first and last name fields.
                cfg.CreateMap<Models.User, UserBasic>()
                    .ForMember(dest => dest.FullName, src => src.MapFrom(s => new Names(s.FirstName, s.LastName)));

                // IsFemale is true only when Gender equals Gender.Female, and every other gender
                // value gives false. A source ProfilePhotoId without a value becomes a null Guid.
                cfg.CreateMap<DogBasic, Models.Dog>()
                    .ForMember(dest => dest.IsFemale, src => src.MapFrom(s => s.Gender.Equals(Gender.Female)))
                    .ForMember(dest => dest.ProfilePhotoId, src => src.MapFrom(s => s.ProfilePhotoId.HasValue ? s.ProfilePhotoId.Value : (System.Guid?)null));

                // Name and DateOfBirth are wrapped in value types, with the birth-date guess kept
                // beside the date. Steps gets the dog's own Id and its created and modified
                // timestamps, while StepCount is always Nothing.
                cfg.CreateMap<Models.Dog, DogBasic>()
                    .ForMember(dest => dest.Name, src => src.MapFrom(s => new NonEmptyString(s.Name)))
                    .ForMember(dest => dest.DateOfBirth, src => src.MapFrom(s => new DateOfBirth(s.BirthDate, s.BirthDateGuess)))
                    .ForMember(dest => dest.Steps, src => src.MapFrom(s => new StepsBasic
                    {
                        Id = s.Id,
                        Created = CreateTimestamps(s.CreatedAt),
                        Modified = CreateTimestamps(s.LastModified),
                        StepCount = Maybe<StepCount>.Nothing
                    }));

                // Each range pairs the matching minimum and maximum columns, so a breed stored
                // with 20 and 30 kg becomes Range<int>(20, 30).
                cfg.CreateMap<Models.DogBreed, DogBreedBasic>()
                    .ForMember(dest => dest.Name, src => src.MapFrom(s => new NonEmptyString(s.Name)))
                    .ForMember(dest => dest.WeightRangeInKg, src => src.MapFrom(s => new Range<int>(s.MinimumWeightKg, s.MaximumWeightKg)))
                    .ForMember(dest => dest.HeightRangeInCm, src => src.MapFrom(s => new Range<int>(s.MinimumSizeCm, s.MaximumSizeCm)))
                    .ForMember(dest => dest.LifespanRangeInYears, src => src.MapFrom(s => new Range<int>(s.MinimumLifespanYr, s.MaximumLifespanYr)));
                
                // The raw address and connection key are wrapped in IeeeAddress and
                // NonEmptyString.
                cfg.CreateMap<Models.Monitor, MonitorBasic>()
                    .ForMember(dest => dest.IeeeAddress, src => src.MapFrom(s => new IeeeAddress(s.IeeeAddress)))
                    .ForMember(dest => dest.ConnectionKey, src => src.MapFrom(s => new NonEmptyString(s.ConnectionKey)));

                // DogId is read from the block's composite Id, because the source has no flat
                // DogId.
                cfg.CreateMap<StepBlock, StepBlockModel>()
                    .ForMember(dest => dest.DogId, src => src.MapFrom(source => source.Id.DogId))
                    .ForMember(dest => dest.DataTime, src => src.MapFrom(source => source.DataTime))
                    .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt));

                // MaxDepth(2) stops the nested mapping two levels deep. The members are mapped the
                // same way as for StepBlockModel.
                cfg.CreateMap<StepBlock, StepBlockDto>()
                    .MaxDepth(2)
                    .ForMember(dest => dest.DogId, src => src.MapFrom(source => source.Id.DogId))
                    .ForMember(dest => dest.DataTime, src => src.MapFrom(source => source.DataTime))
                    .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt));
            });
        }

        #endregion
    }
}
