/*
 * Checks the MVVM navigation layer on a headless Forms platform. HeadlessForms.NewApp wires a
 * fresh Application to a Forms factory. That factory finds pages such as FirstPage, which declares
 * IBasePage<FirstPageModel>, and builds their models through an adapter over a service provider
 * holding one Greeting. The tests then fetch pages and push, pop and replace roots through the
 * factory. They assert on the main page, the navigation stack and the model counters. The IoC
 * instance and current factory are process-wide, so each test calls NewApp first, inside OnMain.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Tests.App;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;
using Xunit;

namespace AlviVel.Tests.Mobile
{
    [Collection("Forms")]
    public class XamvvmNavigationTests
    {
        [Fact]
        public Task FactoryPairsEachPageWithAPageModelBuiltThroughTheContainer() => HeadlessForms.OnMain(() =>
        {
            var app = HeadlessForms.NewApp();

            // GetPageFromCache returns the same page on repeat calls, while GetPageAsNewInstance
            // builds a new page with a new model.
            var page = app.GetPageFromCache<FirstPageModel>();
            var model = Assert.IsType<FirstPageModel>(((Page)page).BindingContext);

            Assert.IsType<FirstPage>(page);
            // The model's Greeting is the provider's singleton, which shows its constructor
            // argument came through the container.
            Assert.Same(HeadlessForms.Greeting, model.Greeting);
            Assert.Same(page, app.GetPageFromCache<FirstPageModel>());
            Assert.NotSame(model, ((Page)app.GetPageAsNewInstance<FirstPageModel>()).BindingContext);
            return Task.CompletedTask;
        });

        [Fact]
        public Task PushPopAndNewRootMoveThroughTheNavigationPage() => HeadlessForms.OnMain(async () =>
        {
            var app = HeadlessForms.NewApp();
            // StackPageModel's navigation page was registered with the cached FirstPage as its
            // root, so the new main page shows a FirstPageModel.
            await XamvvmCore.CurrentFactory.SetNewRootAndResetAsync<StackPageModel>();
            var stack = Assert.IsType<BaseNavigationPage<StackPageModel>>(app.MainPage);
            var first = Assert.IsType<FirstPageModel>(stack.CurrentPage.BindingContext);

            // Pushing raises NavigationPushed once on the new model and makes two stacked pages.
            // Popping then raises NavigationPopped and leaves one.
            var secondPage = await first.PushPageFromCacheAsync<SecondPageModel>();
            var second = secondPage.GetPageModel();
            Assert.Same(secondPage, stack.CurrentPage);
            Assert.Equal(2, stack.Navigation.NavigationStack.Count);
            Assert.Equal((1, 0), (second.Pushed, second.Popped));

            Assert.True(await second.PopPageAsync());
            Assert.IsType<FirstPage>(stack.CurrentPage);
            Assert.Single(stack.Navigation.NavigationStack);
            Assert.Equal((1, 1), (second.Pushed, second.Popped));

            // Resetting to SecondPageModel makes a SecondPage the main page, and it is expected to
            // be a different instance from the page pushed earlier.
            await first.SetNewRootAndResetAsync<SecondPageModel>();
            Assert.IsType<SecondPage>(app.MainPage);
            Assert.NotSame(secondPage, app.MainPage);
        });
    }

    /// <summary>
    /// A marker type registered once as a singleton, so that injection can be checked by reference.
    /// </summary>
    public class Greeting
    {
    }

    public class FirstPageModel : BasePageModel
    {
        public FirstPageModel(Greeting greeting)
        {
            Greeting = greeting;
        }

        public Greeting Greeting { get; }
    }

    public class SecondPageModel : BasePageModel
    {
        /// <summary>
        /// Counters bumped by the navigation callbacks below.
        /// </summary>
        public int Pushed { get; private set; }

        public int Popped { get; private set; }

        public override void NavigationPushed() => Pushed++;

        public override void NavigationPopped() => Popped++;
    }

    public class StackPageModel : BasePageModel
    {
    }

    public class FirstPage : ContentPage, IBasePage<FirstPageModel>
    {
    }

    public class SecondPage : ContentPage, IBasePage<SecondPageModel>
    {
    }

    /// <summary>
    /// On the headless platform shared by the "Forms" collection (App/HeadlessApp), the app's MVVM wiring made
    /// anew for each test: factory over a fresh Application, IoC adapter over a service provider.
    /// </summary>
    internal static class HeadlessForms
    {
        /// <summary>
        /// Shared across tests, and the same object the service provider hands out.
        /// </summary>
        public static readonly Greeting Greeting = new Greeting();

        /// <summary>
        /// Built once for the process. NewApp installs it again on each call.
        /// </summary>
        private static readonly IXamvvmIoC IoC = new ServiceProviderIoC(new ServiceCollection().AddSingleton(Greeting).BuildServiceProvider());

        public static Application NewApp()
        {
            XamvvmIoC.Instance = IoC;
            var app = new Application();
            // Automatic discovery lets the factory pair FirstPage and SecondPage with their models
            // without any registration.
            var factory = new XamvvmFormsFactory(app, 50, automaticAssembliesDiscovery: true);
            // The navigation page's root comes from the cache, so it is the same FirstPage that
            // GetPageFromCache returns.
            factory.RegisterNavigationPage<StackPageModel>(() => app.GetPageFromCache<FirstPageModel>());
            XamvvmCore.SetCurrentFactory(factory);
            return app;
        }

        /// <summary>Runs the work on the main thread of the shared headless platform; its failures reach the test.</summary>
        public static Task OnMain(Func<Task> work) => HeadlessApp.OnMain(work);

        private sealed class ServiceProviderIoC : IXamvvmIoC
        {
            private readonly IServiceProvider _services;

            public ServiceProviderIoC(IServiceProvider services)
            {
                _services = services;
            }

            /// <summary>
            /// ActivatorUtilities makes a new instance on each call and fills constructor
            /// parameters from the provider. Page models therefore need no registration, and only
            /// Greeting is registered.
            /// </summary>
            public object Resolve(Type resolveType) => ActivatorUtilities.CreateInstance(_services, resolveType);

            public T Resolve<T>() where T : class => ActivatorUtilities.CreateInstance<T>(_services);

            public void RegisterSingleton<T>(T instance) where T : class => throw new NotSupportedException();

            public void RegisterSingleton<T, TImpl>() where T : class where TImpl : class, T => throw new NotSupportedException();

            public void RegisterSingleton(Type registerType, Type registerImplementation) => throw new NotSupportedException();

            public void RegisterMultiInstance<T, TImpl>() where T : class where TImpl : class, T => throw new NotSupportedException();

            public void RegisterMultiInstance(Type registerType, Type registerImplementation) => throw new NotSupportedException();
        }
    }
}
