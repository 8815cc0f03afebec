using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Dependencies;
using AlviVel.Xamvvm;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;
using Xunit;

namespace AlviVel.Tests.App
{
    [Collection("Forms")]
    public class PageFactoryTests
    {
        /// <summary>
        /// Every page model type the app's page factory knows (pages it discovered as IBasePage&lt;TPageModel&gt;,
        /// and the navigation and flyout pages the app registers) gets a new page, its page model built through
        /// the app's own container; construction only, no Init.
        /// </summary>
        [Fact]
        public async Task EveryPageTheFactoryKnowsIsBuiltWithItsPageModelThroughTheAppsContainer()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());

            var (count, failures) = await HeadlessApp.OnMain(() =>
            {
                var factory = Assert.IsType<XamvvmFormsFactory>(XamvvmCore.CurrentFactory);
                Assert.IsType<XamvvmIoCAdapter>(XamvvmIoC.Instance);

                // Not the app's: the fakes of XamvvmNavigationTests (this assembly references the library too), and the
                // pages of the older app (AlviVel.Mobile, which now references the library as well), whose page
                // models resolve through AlviVel.Mobile's own AlviVelIoC, set up only by that app; AlviVel.Mobile.UI navigates to none of them.
                var notTheApps = new[] { typeof(PageFactoryTests).Assembly, typeof(global::AlviVel.Mobile.AlviVelApplication).Assembly };
                var pageModelTypes = KeysOf(factory, "_pageTypes").Union(KeysOf(factory, "_pageCreators"))
                    .Where(t => !notTheApps.Contains(t.Assembly))
                    .OrderBy(t => t.FullName)
                    .ToList();

                var failed = new List<string>();
                foreach (var pageModelType in pageModelTypes)
                {
                    try
                    {
                        // Each page on its own: composite pages take their parts from the cache, and a part can have one parent.
                        factory.ClearPageCache();
                        var page = (Page)factory.GetPageAsNewInstance(pageModelType);
                        if (!typeof(IBasePage<>).MakeGenericType(pageModelType).IsInstanceOfType(page) || page.BindingContext?.GetType() != pageModelType)
                            failed.Add($"{pageModelType.FullName}: got {page.GetType().FullName} bound to {page.BindingContext?.GetType().FullName ?? "nothing"}");
                    }
                    catch (Exception e)
                    {
                        failed.Add($"{pageModelType.FullName}: {Describe(e)}");
                    }
                }

                return Task.FromResult((pageModelTypes.Count, failed));
            });

            Assert.True(count > 0, "The factory knows no page");
            Assert.True(failures.Count == 0, $"{failures.Count} of {count} pages could not be built:\n" + string.Join("\n", failures));
        }

        /// <summary>The page model types of one of the factory's own tables (discovered pages, registered page creators).</summary>
        private static IEnumerable<Type> KeysOf(XamvvmFormsFactory factory, string field)
        {
            var table = typeof(XamvvmFormsFactory).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(factory) as IDictionary;
            Assert.True(table != null, $"XamvvmFormsFactory has no {field} table");
            return table.Keys.Cast<Type>();
        }

        /// <summary>Each exception in the chain, and where the innermost was thrown.</summary>
        private static string Describe(Exception e)
        {
            var chain = new List<string>();
            for (var inner = e; inner != null; e = inner, inner = inner.InnerException)
                chain.Add($"{inner.GetType().Name}: {inner.Message}");
            var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            return string.Join(" ---> ", chain) + (at == null ? "" : $" ({at})");
        }
    }
}
