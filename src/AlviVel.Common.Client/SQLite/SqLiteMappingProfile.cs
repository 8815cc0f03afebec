/*
 * Registers an AutoMapper map from MembershipBasic to MembershipSqLiteEntity on the supplied
 * configuration.
 */
using AutoMapper;
using AlviVel.Common.Basic;
using AlviVel.Common.Client.Entities;

namespace AlviVel.Common.Client.SQLite
{
    public static class SqLiteMappingProfile
    {
        public static void Basic(IMapperConfigurationExpression configuration)
        {
            configuration.CreateMap<MembershipBasic, MembershipSqLiteEntity>();
        }
    }
}
