/*
 * Registers AutoMapper maps from two basic membership types to their SQLite entity types on
 * whatever configuration is passed to Basic.
 */
using AutoMapper;
using AlviVel.Common.Basic;
using AlviVel.Mobile.Client.Entities;
using System.Dynamic;

namespace AlviVel.Mobile.Client.SqLite
{
    public static class SqLiteMappingProfile
    {
        public static void Basic(IMapperConfigurationExpression configuration)
        {
            configuration.CreateMap<WebMembershipBasic, WebMembershipSqLiteEntity>();
            configuration.CreateMap<SubscriptionPlanMembershipBasic, SubscriptionPlanMembershipSqLiteEntity>();
            
        }
    }
}
