/*
 * Makes ShopOrderDefinition test values that use "test" for both strings and differ only in
 * product category, Renewal or NonRenewal.
 */
using AlviVel.Common.Support.Life;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.DataGeneration.Factories.Support.Life
{
    public static class ShopOrderDefinitionFactory
    {
        public static ShopOrderDefinition NonRenewal => new ShopOrderDefinition(new NonEmptyString("test"), new NonEmptyString("test"), ProductCategory.NonRenewal);
        public static ShopOrderDefinition Renewal => new ShopOrderDefinition(new NonEmptyString("test"), new NonEmptyString("test"), ProductCategory.Renewal);
    }
}
