/*
 * Converts between BasicObject-derived objects and DomainObject-derived objects in both
 * directions, one at a time or as sequences. The BasicObject side needs a public parameterless
 * constructor, so an implementation can create it when mapping from a domain object.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.Domain;
using System.Collections.Generic;

namespace AlviVel.Common.Mapping
{
    public interface IDomainMapper
    {
        TDomain ToDomain<TDomain, TBasic>(TBasic basic)
            where TDomain : DomainObject
            where TBasic : BasicObject, new();

        IEnumerable<TDomain> ToDomain<TDomain, TBasic>(IEnumerable<TBasic> basics)
            where TDomain : DomainObject
            where TBasic : BasicObject, new();

        TBasic ToBasic<TBasic, TDomain>(TDomain domain)
            where TBasic : BasicObject, new()
            where TDomain : DomainObject;

        IEnumerable<TBasic> ToBasic<TBasic, TDomain>(IEnumerable<TDomain> domains)
            where TBasic : BasicObject, new()
            where TDomain : DomainObject;
    }
}
