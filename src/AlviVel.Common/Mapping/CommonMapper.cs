/*
 * Builds one AutoMapper mapper from a list of configuration callbacks and exposes it through
 * generic mapping methods that reject null input before mapping. Every construction path ends in
 * the private constructor: the default constructor passes the fixed default set,
 * WithAdditionalProfiles puts the caller's callbacks ahead of that set, and WithNoProfiles passes
 * nothing. The private constructor keeps the list in Profiles and wraps it with CombineProfiles
 * into the single callback that MapperConfiguration receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AutoMapper;
using NullGuard;
using AlviVel.Common.Basic;
using AlviVel.Common.Domain;
using AlviVel.Common.Mapping.Profiles;
using AlviVel.Common.Interfaces.Mapping;

namespace AlviVel.Common.Mapping
{
    public class CommonMapper : IMap, IDomainMapper
    {
        private readonly IMapper _mapper;

        /// <summary>
        /// The order here is the order in which the callbacks configure the mapper.
        /// </summary>
        private static readonly Action<IMapperConfigurationExpression>[] DefaultProfiles =
        {
            MappingProfiles.BasicToDomain,
            MappingProfiles.DomainToBasic,
            MappingProfiles.Maybe,
            MappingProfiles.BasicToDto,
            MappingProfiles.BasicToLegacyDto,
            MappingProfiles.LegacyDtoToBasic,
            MappingProfiles.OccurrenceMappingProfile,
        };
        public CommonMapper() : this(DefaultProfiles) { }
        /// <summary>
        /// Caller callbacks come first because Concat appends the defaults after them, so
        /// WithAdditionalProfiles(a, b) runs a, b, BasicToDomain, and so on. Calling it with no
        /// arguments gives an empty array, which yields the same set as the default constructor.
        /// </summary>
        public static CommonMapper WithAdditionalProfiles(params Action<IMapperConfigurationExpression>[] profiles) { if (profiles == null) throw new ArgumentNullException(nameof(profiles)); return new CommonMapper(profiles.Concat(DefaultProfiles)); }
        /// <summary>
        /// Each read of this property builds a new mapper with an empty configuration.
        /// </summary>
        public static CommonMapper WithNoProfiles { get => new CommonMapper(Enumerable.Empty<Action<IMapperConfigurationExpression>>()); }
        private CommonMapper(IEnumerable<Action<IMapperConfigurationExpression>> profiles) {
            // ToList runs a lazy sequence such as the Concat above once, so Profiles keeps the
            // order that was passed in.
            Profiles = profiles.ToList();
            _mapper = new Mapper(new MapperConfiguration(CombineProfiles(Profiles)));
        }

        public IList<Action<IMapperConfigurationExpression>> Profiles { get; }

        /// <summary>
        /// The reflection step runs before any profile callback. If the field is not found, or does
        /// not hold a List&lt;MethodInfo&gt;, the null-conditional operators skip it.
        /// </summary>
        private static Action<IMapperConfigurationExpression> CombineProfiles(IEnumerable<Action<IMapperConfigurationExpression>> mappingProfiles)
        {
            return configuration =>
            {
                // AutoMapper 8 offers every static extension method of Enumerable as a source member,
                // private ones included; on .NET 10 some private generic helpers cannot be closed over
                // the app's types and building a map throws, so only the public ones are kept.
                (typeof(Profile).GetField("_sourceExtensionMethods", BindingFlags.NonPublic | BindingFlags.Instance)
                    ?.GetValue(configuration) as List<MethodInfo>)?.RemoveAll(method => !method.IsPublic);
                // Callbacks run in list order, so each one configures the expression that earlier
                // ones have already set up.
                foreach (var mappingProfile in mappingProfiles)
                    mappingProfile(configuration);
            };
        }

        /// <summary>
        /// The null check throws ArgumentNullException before AutoMapper is called. The destination
        /// is chosen by TDest, and the source is mapped from the runtime type of srcObj.
        /// </summary>
        public TDest MapTo<TDest>(object srcObj)
        {
            if (srcObj == null) throw new ArgumentNullException(nameof(srcObj));
            return _mapper.Map<TDest>(srcObj)!;
        }

        public TDomain ToDomain<TDomain, TBasic>(TBasic basic) where TDomain : DomainObject where TBasic : BasicObject, new()
        {
            if (basic == null) throw new ArgumentNullException(nameof(basic));
            return _mapper.Map<TBasic, TDomain>(basic)!;
        }

        /// <summary>
        /// Only a null sequence is rejected here. AutoMapper maps the elements, and this method
        /// does not check them for null.
        /// </summary>
        public IEnumerable<TDomain> ToDomain<TDomain, TBasic>(IEnumerable<TBasic> basics) where TDomain : DomainObject where TBasic : BasicObject, new()
        {
            if (basics == null) throw new ArgumentNullException(nameof(basics));
            return _mapper.Map<IEnumerable<TBasic>, IEnumerable<TDomain>>(basics)!;
        }

        public TBasic ToBasic<TBasic, TDomain>(TDomain domain) where TBasic : BasicObject, new() where TDomain : DomainObject
        {
            if (domain == null) throw new ArgumentNullException(nameof(domain));
            return _mapper.Map<TDomain, TBasic>(domain)!;
        }

        public IEnumerable<TBasic> ToBasic<TBasic, TDomain>(IEnumerable<TDomain> domains) where TBasic : BasicObject, new() where TDomain : DomainObject
        {
            if (domains == null) throw new ArgumentNullException(nameof(domains));
            return _mapper.Map<IEnumerable<TDomain>, IEnumerable<TBasic>>(domains)!;
        }
    }
}
