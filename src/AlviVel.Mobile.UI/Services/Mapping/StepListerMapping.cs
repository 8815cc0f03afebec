/*
 * Registers an AutoMapper profile that turns a StepBlock into both a StepBlockModel and a
 * StepBlockDto. In each map DogId is read from the block's Id object, and other unnamed members
 * follow AutoMapper's name matching.
 */
using AutoMapper;
using AlviVel.Common.Basic;
using AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Models;
using AlviVel.Mobile.Models;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Legacy.DTO;

namespace AlviVel.Mobile.UI.Services.Mapping
{
    public class StepListerMapping : AutoMapper.Profile
    {
        public StepListerMapping()
        {
            // The key's DogId is copied out flat.
            CreateMap<StepBlock, StepBlockModel>()
            .ForMember(dest => dest.DogId, src => src.MapFrom(source => source.Id.DogId))
            .ForMember(dest => dest.DataTime, src => src.MapFrom(source => source.DataTime))
            .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt));

            // This map uses the same rules as the one above, so a model and a DTO built from one
            // block carry equal DogId and times.
            CreateMap<StepBlock, StepBlockDto>()
            .ForMember(dest => dest.DogId, src => src.MapFrom(source => source.Id.DogId))
            .ForMember(dest => dest.DataTime, src => src.MapFrom(source => source.DataTime))
            .ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt));
        }
    }
}
