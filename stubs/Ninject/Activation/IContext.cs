// Stand-in for the Ninject package: the activation context handed to ToMethod factories.
namespace Ninject.Activation
{
    public interface IContext
    {
        IKernel Kernel { get; }
    }
}
