/*
 * Builds and returns a T; the interface is covariant in T.
 */
namespace AlviVel.Common.Evolution
{
    public interface IBuilder<out T>
    {
        T Build();
    }
}
