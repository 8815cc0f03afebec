// Stand-in for the Ninject package: the kernel contract the code resolves through.
using System;

namespace Ninject
{
    public interface IKernel
    {
        T Get<T>();

        object Get(Type service);

        /// <summary>
        /// As Get, but null when the kernel has no binding for the service and cannot build it.
        /// </summary>
        object TryGet(Type service);
    }
}
