/*
 * Factory contracts producing a T, either from nothing or from one input.
 */
namespace AlviVel.Common.Shared.Factory
{
    public interface IFactory<out T>
    {
        T Make();
    }
    
    public interface IFactory<out T, in TInput>
    {
        T Make(TInput input);
    }
}
