/*
 * Converts values both ways between an external unit type and a base unit type.
 */
namespace AlviVel.Common.UnitOfMeasure
{
    public interface IUnitOfMeasure<TExternal, TBase>
    {
        TBase ToBase(TExternal value);


        TExternal FromBase(TBase value);
    }
}
