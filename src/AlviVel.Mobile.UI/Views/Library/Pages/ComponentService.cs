/*
 * Drives a multi-step flow of component pages, each page bound to a page model that wraps one
 * content view model. Page models are created on demand and kept in creation order, and that order
 * defines forward navigation: InvokePrimary moves to the next model, or calls Finished and closes
 * after the last one. InvokeSecondary goes back by popping a modal or a pushed page, or cancels
 * when only one flow page is left. RootPage is shared state: ShowPage creates it and pushes it
 * through the modal service when it is null, otherwise it pushes onto it. Close clears it so the
 * next Init starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library.Pages
{
    public class ComponentService<TPage, TPageModel> : IComponentService
        where TPage : ComponentPage, new()
        where TPageModel : ComponentPageModel
    {
        protected readonly IModalService ModalService;
        protected readonly IConnectivity Connectivity;
        protected HashSet<ComponentContentBaseViewModel> ComponentContentViewModels;

        public List<TPageModel> PageModels = new List<TPageModel>();
        public TPageModel CurrentPageModel;
        /// <summary>
        /// Returns the model added right after the current one, or null when the current one is
        /// last. When CurrentPageModel is null, SkipWhile skips every entry, so the result is also
        /// null.
        /// </summary>
        protected TPageModel NextPageModel => PageModels.SkipWhile(p => p != CurrentPageModel).Skip(1).FirstOrDefault();
        public bool IsFirstPage => PageModels.FirstOrDefault() == CurrentPageModel;
        public bool IsLastPage => PageModels.LastOrDefault() == CurrentPageModel;

        /// <summary>
        /// Finds the topmost flow page whose binding context is a TPageModel. It is used after a
        /// pop to bring CurrentPageModel back in line with what is on screen.
        /// </summary>
        protected TPage GetLastPageFromNavigationStack() => RootPage?.Navigation.NavigationStack
            .OfType<TPage>()
            .LastOrDefault(p => p.BindingContext is TPageModel);

        public TPage GetPageFromNavigationStack<T>()
            where T : ComponentContentBaseViewModel => RootPage?.Navigation.NavigationStack
            .OfType<TPage>()
            .FirstOrDefault(p => (p.BindingContext as TPageModel).ComponentContentViewModel is T);

        public T GetComponentContentViewModel<T>()
            where T : ComponentContentBaseViewModel => ComponentContentViewModels
            .OfType<T>()
            .FirstOrDefault(viewModel => viewModel != null);

        public ComponentService(IModalService modalService, IConnectivity connectivity)
        {
            ModalService = modalService;
            Connectivity = connectivity;

            ComponentContentViewModels = new HashSet<ComponentContentBaseViewModel>();
        }

        protected void ResetComponentContentViewModels()
        {
            foreach (var viewModel in ComponentContentViewModels)
            {
                viewModel.Reset();
            }
        }

        /// <summary>
        /// Creates at most one page model per content view model type T. The first call adds it to
        /// PageModels, which fixes its place in the step order, and later calls return the same
        /// instance. TPageModel must have a constructor that takes the content view model.
        /// </summary>
        public TPageModel GetPageModel<T>(T componentContentViewModel = null)
            where T : ComponentContentBaseViewModel
        {
            if (!PageModels.Any(p => p.ComponentContentViewModel is T))
            {
                PageModels.Add((TPageModel)Activator.CreateInstance(typeof(TPageModel), componentContentViewModel ?? GetComponentContentViewModel<T>()));
            }

            return PageModels.FirstOrDefault(p => p.ComponentContentViewModel is T);
        }

        protected virtual async Task Init(NavigationPage rootPage = null)
        {
            CurrentPageModel = null;
            RootPage = rootPage;

            ResetComponentContentViewModels();


            // T is inferred here as the base type ComponentContentBaseViewModel, so if PageModels
            // already has entries the first existing model is reused and no new one is added.
            await ShowPage
            (
                GetPageModel(ComponentContentViewModels.FirstOrDefault())
            );
        }

        public virtual async Task InvokePrimary()
        {
            await ShowNextPage();
        }

        public virtual async Task InvokeSecondary()
        {
            if (CurrentPageModel.IsModal)
            {
                await RootPage.Navigation.PopModalAsync();

                // After the modal is dismissed, the page underneath becomes current again and is
                // re-initialised.
                var pageModel = GetLastPageFromNavigationStack()?.BindingContext as TPageModel;
                if (pageModel != null)
                {
                    CurrentPageModel = pageModel;
                    await PageModelInit(CurrentPageModel);
                }
            }
            else if (RootPage.Navigation.NavigationStack.OfType<TPage>().Count() > 1)
            {
                await RootPage.Navigation.PopAsync();

                var pageModel = GetLastPageFromNavigationStack()?.BindingContext as TPageModel;
                if (pageModel != null)
                {
                    CurrentPageModel = pageModel;
                    await PageModelInit(CurrentPageModel);
                }
            }
            else
            {
                await InvokeCancel();
            }
        }

        public virtual async Task InvokeCancel()
        {
            await Cancelled();

            await Close();
        }

        public virtual async Task Close()
        {
            // When the flow's own pages start the stack, the whole NavigationPage was pushed by
            // ShowPage through the modal service, so it is popped as one unit.
            if (RootPage.Navigation.NavigationStack.FirstOrDefault() is TPage)
            {
                await ModalService.Pop();
            }
            else
            {
                RootPage.BackgroundColor = Colours.DarkGrey;
                var topPage = RootPage.Navigation.NavigationStack.LastOrDefault();
                // When the flow was pushed onto an existing navigation page, every flow page below
                // the top is removed first. The final PopAsync then takes the user back in a
                // single animated step.
                foreach (var stepPage in RootPage.Navigation.NavigationStack.OfType<TPage>()
                    .Where(p => p != topPage && PageModels.Contains(p.BindingContext as TPageModel)).ToList())
                {
                    RootPage.Navigation.RemovePage(stepPage);
                }
                await RootPage.Navigation.PopAsync();
            }

            ResetComponentContentViewModels();

            PageModels.Clear();
            CurrentPageModel = null;
            // Clearing RootPage makes the next ShowPage create and push a new NavigationPage.
            RootPage = null;
        }

        public virtual async Task ShowPage(TPageModel componentContentBaseViewModel, bool animated = true)
        {
            CurrentPageModel = componentContentBaseViewModel;

            // The model is initialised before the page is created, so the page binds to a model
            // that is already prepared.
            await PageModelInit(CurrentPageModel);

            var page = new TPage
            {
                BindingContext = CurrentPageModel
            };

            if (RootPage == null)
            {
                RootPage = new NavigationPage(page);
                await ModalService.Push(RootPage, animated);
            }
            else
            {
                if (componentContentBaseViewModel.IsModal)
                {
                    await RootPage.Navigation.PushModalAsync(page, animated);
                }
                else
                {
                    await RootPage.Navigation.PushAsync(page, animated);
                }
            }
        }

        protected virtual async Task ShowNextPage()
        {
            var nextPageModel = NextPageModel;

            if (nextPageModel == null)
            {
                await Finished();

                await Close();
            }
            else
            {
                await ShowPage(nextPageModel);
            }
        }

        protected virtual async Task PageModelInit(TPageModel componentPageModel)
        {
            await componentPageModel.Init();
        }

        public virtual Task Cancelled() => Task.CompletedTask;
        public virtual Task Finished() => Task.CompletedTask;
        public NavigationPage RootPage { get; set; }
    }
}
