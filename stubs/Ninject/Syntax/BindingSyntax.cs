// Stand-in for the Ninject package: the fluent binding calls the code makes.
using System;
using Ninject.Activation;

namespace Ninject.Syntax
{
    public interface IBindingToSyntax<T>
    {
        IBindingInSyntax<T> To<TImplementation>() where TImplementation : T;

        IBindingInSyntax<T> To(Type implementation);

        IBindingInSyntax<T> ToConstant(T value);

        IBindingInSyntax<T> ToMethod(Func<IContext, T> method);
    }

    public interface IBindingInSyntax<T>
    {
        IBindingInSyntax<T> InSingletonScope();

        IBindingInSyntax<T> InTransientScope();
    }
}
