using System;
using AutoMapper;
using AlviVel.Common.Basic;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Mapping.Domain;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using LegacyDto = AlviVel.Common.Legacy.DTO;

namespace AlviVel.Common.Mapping.Profiles
{
    /// <summary>
    /// The maps CommonMapper applies by default: basic records to and from domain objects, basic
    /// records to and from the legacy API shapes, basic records to service DTOs, Maybe values, and
    /// occurrence records to stored occurrence documents.
    /// </summary>
    public static class MappingProfiles
    {
        /// <summary>
        /// Each domain object is built through its constructor function, so its own checks run.
        /// </summary>
        public static void BasicToDomain(IMapperConfigurationExpression configuration)
        {
            configuration.CreateMap<DogBasic, Dog>().ConvertUsing(basic => DomainConstructorFunctions.Dog(basic));
            configuration.CreateMap<DogBreedBasic, DogBreed>().ConvertUsing(basic => DomainConstructorFunctions.DogBreed(basic));
            configuration.CreateMap<MonitorBasic, Monitor>().ConvertUsing(basic => DomainConstructorFunctions.Monitor(basic));
            configuration.CreateMap<DogSettingsBasic, DogSettings>().ConvertUsing(basic => DomainConstructorFunctions.Settings(basic));
            configuration.CreateMap<WebMembershipBasic, WebMembership>().ConvertUsing(basic => DomainConstructorFunctions.WebMembership(basic));
            configuration.CreateMap<SubscriptionPlanMembershipBasic, SubscriptionPlanMembership>().ConvertUsing(basic => DomainConstructorFunctions.SubscriptionPlanMembership(basic));
            configuration.CreateMap<InsuranceMembershipBasic, InsuranceMembership>().ConvertUsing(basic => DomainConstructorFunctions.InsuranceMembership(basic));
            configuration.CreateMap<SubscriptionPlanBasic, SubscriptionPlan>().ConvertUsing(basic => DomainConstructorFunctions.SubscriptionPlan(basic));
            configuration.CreateMap<UserBasic, User>().ConvertUsing(basic => DomainConstructorFunctions.User(basic));
            configuration.CreateMap<ContactDetailsBasic, ContactDetails>().ConvertUsing(basic => DomainConstructorFunctions.ContactDetails(basic));
            configuration.CreateMap<UserAgreementsBasic, UserAgreements>().ConvertUsing(basic => DomainConstructorFunctions.Agreements(basic));
            configuration.CreateMap<UserSettingsBasic, UserSettings>().ConvertUsing(basic => DomainConstructorFunctions.UserSettings(basic));
            configuration.CreateMap<StepsBasic, Steps>().ConvertUsing(basic => DomainConstructorFunctions.Steps(basic));
            configuration.CreateMap<ActivityBasic, Activity>().ConvertUsing(basic => DomainConstructorFunctions.Activity(basic));
        }

        /// <summary>
        /// Properties are copied by name. A dog's membership id is split into the id and the
        /// membership type the basic record keeps apart.
        /// </summary>
        public static void DomainToBasic(IMapperConfigurationExpression configuration)
        {
            configuration.CreateMap<Dog, DogBasic>()
                .ForMember(basic => basic.MembershipId, o => o.MapFrom(dog => dog.MembershipId.Select(membership => membership.Id)))
                .ForMember(basic => basic.MembershipType, o => o.MapFrom(dog => dog.MembershipId.HasValue ? dog.MembershipId.Value.Type : MembershipType.None))
                .ForMember(basic => basic.AwardedBadges, o => o.Ignore());
            configuration.CreateMap<DogBreed, DogBreedBasic>();
            configuration.CreateMap<Monitor, MonitorBasic>();
            configuration.CreateMap<DogSettings, DogSettingsBasic>();
            configuration.CreateMap<WebMembership, WebMembershipBasic>();
            configuration.CreateMap<SubscriptionPlanMembership, SubscriptionPlanMembershipBasic>();
            configuration.CreateMap<InsuranceMembership, InsuranceMembershipBasic>();
            configuration.CreateMap<SubscriptionPlan, SubscriptionPlanBasic>();
            configuration.CreateMap<User, UserBasic>();
            configuration.CreateMap<ContactDetails, ContactDetailsBasic>();
            configuration.CreateMap<UserAgreements, UserAgreementsBasic>();
            configuration.CreateMap<UserSettings, UserSettingsBasic>();
            configuration.CreateMap<Steps, StepsBasic>();
            configuration.CreateMap<Activity, ActivityBasic>();
        }

        /// <summary>
        /// A present value is mapped to the target type and stays present; Nothing stays Nothing.
        /// </summary>
        public static void Maybe(IMapperConfigurationExpression configuration)
        {
            configuration.CreateMap(typeof(Maybe<>), typeof(Maybe<>)).ConvertUsing(typeof(MaybeConverter<,>));
        }

        /// <summary>
        /// Subscription plans as the service sends them. The payer's e-mail and the plan's dogs are
        /// not held on the basic record and are left for the caller to fill in.
        /// </summary>
        public static void BasicToDto(IMapperConfigurationExpression configuration)
        {
            configuration.CreateMap<SubscriptionPlanBasic, SubscriptionPlanDto>()
                .ForMember(dto => dto.PayerId, o => o.MapFrom(basic => basic.PayerIdentifier))
                .ForMember(dto => dto.Platform, o => o.MapFrom(basic => basic.PlatformTypeId.Platform()))
                .ForMember(dto => dto.PayerEmail, o => o.Ignore())
                .ForMember(dto => dto.DogsInSubscriptionPlan, o => o.Ignore());
            configuration.CreateMap<SubscriptionPlanMembershipBasic, SubscriptionPlanMembershipDto>()
                .ForMember(dto => dto.CreatedAt, o => o.MapFrom(basic => basic.Created.At));
        }

        /// <summary>
        /// Goes through the domain object, so the legacy shape is the one LegacyMapper writes.
        /// </summary>
        public static void BasicToLegacyDto(IMapperConfigurationExpression configuration)
        {
            var legacyMapper = new LegacyMapper(new PlatformTime());

            configuration.CreateMap<DogBasic, LegacyDto.Dog>().ConvertUsing(basic => legacyMapper.ToLegacyDog(DomainConstructorFunctions.Dog(basic)));
            configuration.CreateMap<DogBreedBasic, LegacyDto.DogBreed>().ConvertUsing(basic => legacyMapper.ToLegacyBreed(DomainConstructorFunctions.DogBreed(basic)));
            configuration.CreateMap<MonitorBasic, LegacyDto.Monitor>().ConvertUsing(basic => legacyMapper.ToLegacyMonitor(DomainConstructorFunctions.Monitor(basic)));
            configuration.CreateMap<UserBasic, LegacyDto.User>().ConvertUsing(basic => legacyMapper.ToLegacyUser(DomainConstructorFunctions.User(basic)));
        }

        /// <summary>
        /// Goes through the domain object that LegacyMapper reads the legacy shape into.
        /// </summary>
        public static void LegacyDtoToBasic(IMapperConfigurationExpression configuration)
        {
            var legacyMapper = new LegacyMapper(new PlatformTime());

            configuration.CreateMap<LegacyDto.Dog, DogBasic>().ConvertUsing((legacy, basic, context) => context.Mapper.Map<DogBasic>(legacyMapper.ToDomainDog(legacy)));
            configuration.CreateMap<LegacyDto.DogBreed, DogBreedBasic>().ConvertUsing((legacy, basic, context) => context.Mapper.Map<DogBreedBasic>(legacyMapper.ToDomainBreed(legacy)));
            configuration.CreateMap<LegacyDto.Monitor, MonitorBasic>().ConvertUsing((legacy, basic, context) => context.Mapper.Map<MonitorBasic>(legacyMapper.ToDomainMonitor(legacy)));
            configuration.CreateMap<LegacyDto.User, UserBasic>().ConvertUsing((legacy, basic, context) => context.Mapper.Map<UserBasic>(legacyMapper.ToDomainUser(legacy)));
        }

        /// <summary>
        /// An occurrence record becomes a document keyed by its parent; the value is stored as
        /// JSON and read back with the data type qualifier.
        /// </summary>
        public static void OccurrenceMappingProfile(IMapperConfigurationExpression configuration)
        {
            ISerialise serialiser = new CustomNewtonsoftSerialisation();

            configuration.CreateMap<IOccurrenceRecord<object>, OccurrenceDocument>().ConvertUsing(record => new OccurrenceDocument
            {
                PartitionKey = record.ParentId.ToString(),
                UserId = record.UserId,
                DataTypeQualifier = record.DataQualifier,
                PropertyName = record.PropertyName,
                Value = serialiser.Serialise(record.Data.Value),
                OccurrenceTime = record.Data.Time,
                ActionTime = record.ActionTime
            });
        }

        private class MaybeConverter<TSource, TDestination> : ITypeConverter<Maybe<TSource>, Maybe<TDestination>>
        {
            public Maybe<TDestination> Convert(Maybe<TSource> source, Maybe<TDestination> destination, ResolutionContext context)
            {
                return source != null && source.HasValue
                    ? context.Mapper.Map<TDestination>(source.Value).ToMaybe()
                    : Maybe<TDestination>.Nothing;
            }
        }
    }
}
