/*
 * Declares a single Count method that returns an integer count.
 */
namespace AlviVel.Common.Interfaces.Storage
{
    public interface ICountableRepository
    {
        int Count();
    }
}
