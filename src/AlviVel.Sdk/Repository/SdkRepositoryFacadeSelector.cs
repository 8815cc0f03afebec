/*
 * Resolves the repository facade registered for an identifiable type from the dependency-injection
 * container.
 */
using System;
using JetBrains.Annotations;
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.Facade;
using AlviVel.Common.Interfaces.Storage;

namespace AlviVel.Sdk.Repository
{
    public class SdkRepositoryFacadeSelector : IFacadeSelection
    {
        private readonly IServiceProvider _serviceProvider;

        public SdkRepositoryFacadeSelector([NotNull] IServiceProvider serviceProvider)
        {
            if (serviceProvider == null) throw new ArgumentNullException(nameof(serviceProvider));

            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// GetRequiredService already throws InvalidOperationException when no
        /// IRepositoryFacade&lt;T&gt; is registered. The null check after it guards the non-null
        /// return, so callers get either a facade or an exception.
        /// </summary>
        public IRepositoryFacade<T> Get<T>() where T : class, IIdentifiable
        {
            IRepositoryFacade<T> obj = _serviceProvider.GetRequiredService<IRepositoryFacade<T>>();
            if (obj == null) throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Facade.IRepositoryFacade`1<T> AlviVel.Sdk.Repository.SdkRepositoryFacadeSelector::Get()' is null.");

            return obj;
        }
    }
}
