/*
 * Sets out registration and resolution; XamvvmFormsFactory calls only Resolve(Type), for
 * discovered page classes and for page models with no creator registered through RegisterPage.
 */
using System;

namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Container through which the factory creates pages and page models.
    /// </summary>
    public interface IXamvvmIoC
    {
        void RegisterSingleton<RegisterType>(RegisterType instance) where RegisterType : class;

        void RegisterSingleton<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType;

        void RegisterSingleton(Type registerType, Type registerImplementation);

        void RegisterMultiInstance<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType;

        void RegisterMultiInstance(Type registerType, Type registerImplementation);

        ResolveType Resolve<ResolveType>() where ResolveType : class;

        /// <summary>
        /// The factory casts what it resolves for a page type to Page, so a page type must resolve
        /// to a Page.
        /// </summary>
        object Resolve(Type resolveType);
    }
}
