/*
 * Entry point of the SDK: it holds one IServiceProvider and resolves each feature part from it on
 * every property or method access. The provider comes either from building a
 * ValvoLiodkContainerBuilder once in the constructor or from a host container passed in directly.
 * Identity is the exception: a static factory that builds an IdentityPart from its own arguments,
 * without any container.
 */
using System;
using JetBrains.Annotations;
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.Basic;
using AlviVel.Common.Client;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Interfaces;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Time;
using AlviVel.Sdk.SdkContainer;

namespace AlviVel.Sdk
{
    public class ValvoLiodk : IValvoLiodk
    {
        [NotNull]
        private readonly IServiceProvider _configurationContainer;

        public ValvoLiodk([NotNull] ValvoLiodkContainerBuilder builder)
        {
            if (builder == null) throw new ArgumentNullException(nameof(builder));
            // Build runs once here, and every later part lookup goes to this built provider.
            _configurationContainer = builder.Build();
        }

        /// <summary>
        /// For a host container that already registers the SDK's parts: they are resolved from
        /// it exactly as from a built builder.
        /// </summary>
        public ValvoLiodk([NotNull] IServiceProvider serviceProvider)
        {
            _configurationContainer = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        }

        [NotNull]
        public static IdentityPart Identity([NotNull] IAuthApi authApi,
                                            [NotNull] ILogger logger,
                                            [NotNull] ITimeNow timeNow,
                                            [NotNull] IConnect connect,
                                            [NotNull] ISerialisation serialisation)
        {
            if (authApi == null) throw new ArgumentNullException(nameof(authApi));
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            if (timeNow == null) throw new ArgumentNullException(nameof(timeNow));
            if (connect == null) throw new ArgumentNullException(nameof(connect));
            if (serialisation == null) throw new ArgumentNullException(nameof(serialisation));

            // The same logger goes both to the IdentityPart and to the ConnectedFunctionHandler,
            // which wraps connect together with the clock and the serialisation.
            return new IdentityPart(authApi, logger, new ConnectedFunctionHandler(connect, timeNow, serialisation, logger));
        }

        [NotNull]
        public Parts.IDomainSdkPart Domain
        {
            // GetService returns null when the type is not registered, so the part must be
            // registered under this interface. Whether repeated reads return the same instance
            // depends on its registered lifetime.
            get { return _configurationContainer.GetService<Parts.IDomainSdkPart>(); }
        }

        [NotNull]
        public Parts.IOccurrenceSdkPart Occurrences
        {
            get { return _configurationContainer.GetService<Parts.IOccurrenceSdkPart>(); }
        }

        [Obsolete]
        [NotNull]
        public Parts.Deprecated.IValvoLiodkPart<Common.Domain.User> Users()
        {
            return _configurationContainer.GetService<Parts.Deprecated.IValvoLiodkPart<Common.Domain.User>>();
        }

        [Obsolete]
        [NotNull]
        public Parts.Deprecated.IValvoLiodkPart<Common.Domain.Dog> Dogs
        {
            get { return _configurationContainer.GetService<Parts.Deprecated.IValvoLiodkPart<Common.Domain.Dog>>(); }
        }

        [NotNull]
        public Parts.IValvoLiodkBadgesPart Badges()
        {
            return _configurationContainer.GetService<Parts.IValvoLiodkBadgesPart>();
        }

        [NotNull]
        public Parts.IVersionSdkPart Version
        {
            get { return _configurationContainer.GetService<Parts.IVersionSdkPart>(); }
        }

        /// <summary>
        /// This resolves the concrete DataSyncPart rather than the interface type, so the container
        /// must register the DataSyncPart class itself.
        /// </summary>
        [NotNull]
        public Parts.IDataSyncPart DataSync => _configurationContainer.GetService<Parts.DataSyncPart>();
    }
}
