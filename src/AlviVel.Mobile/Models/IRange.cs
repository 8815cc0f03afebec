/*
 * Membership test that group ranges use to decide whether a value falls inside them.
 */
namespace AlviVel.Mobile.Models
{
    public interface IRange<T>
    {
        bool Contains(T rangeComparer);
    }
}
