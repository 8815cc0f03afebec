// Stand-in for the Ninject package: the kernel contract the code resolves through.
using System;

namespace Ninject
{
    public interface IKernel
    {
        T Get<T>();

        object Get(Type service);
    }
}
