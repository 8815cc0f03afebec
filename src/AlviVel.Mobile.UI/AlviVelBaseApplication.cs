/*
 * Sets up the Xamarin.Forms app in a fixed order: the MVVM factory is built first, because the
 * container registers that same instance. The service provider is then published to the static
 * locator and the Xamvvm IoC adapter. Only after that are version tracking and the test-mode flag
 * resolved from it.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using AlviVel.Mobile.Connections.Version;
using AlviVel.Mobile.DataAccess.Config;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Monitor.Dependencies;
using AlviVel.Mobile.UI.Behaviours;
using AlviVel.Mobile.UI.Dependencies;
using AlviVel.Mobile.UI.Services.UI.Mvvm;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI
{
    public abstract class AlviVelBaseApplication : Application
    {
        protected AlviVelBaseApplication()
        {
            // Set up MVVM.
            var formsFactory = BuildXamvvmFactory();
            XamvvmCore.SetCurrentFactory(formsFactory);
            
            // Do the dependency injection.
            var serviceProvider = SetUpDependencies(formsFactory);
            StaticServiceProvider.Initialise(serviceProvider);
            XamvvmIoC.Instance = new XamvvmIoCAdapter(serviceProvider);
            
            // Track the version.
            var versionTracking = serviceProvider.GetRequiredService<IVersionTracking>();
            versionTracking.Track();

            
            // Mark whether we are in test mode.
            var config = serviceProvider.GetRequiredService<IConfig>();
            Descriptor.TestMode = config.TestMode;
        }
        
        private static ServiceProvider SetUpDependencies(XamvvmFormsFactory xamvvmFactory)
        {
            // With Microsoft dependency injection, GetRequiredService returns the last
            // registration made for a type. So release dependencies, added last, take precedence
            // over earlier ones.
            return new ServiceCollection()
                .Add(NativeDependencies.Get())
                .AddSingleton<IBaseFactory>(xamvvmFactory)
                .AddAppDependencies()
                .AddBluetoothPlugin()
                .AddReleaseDependencies()
                .BuildServiceProvider();
        }

        private XamvvmFormsFactory BuildXamvvmFactory()
        {
            // This runs inside the base constructor, before any derived constructor body. Fields
            // set there are still unassigned when the builder receives this.
            return new AlviVelXamvvmFactoryBuilder(this).Build();
        }
    }
}
