using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library.Pages
{
    /// <summary>
    /// Content of one step of a component flow. The ComponentPageModel that shows it reads its title,
    /// validity and button state, and its commands hand the step back to the component service.
    /// </summary>
    public abstract class ComponentContentBaseViewModel : AlviVelPageModel
    {
        /// <summary>
        /// Properties that ComponentPageModel mirrors, with the page model properties derived from them.
        /// </summary>
        private static readonly Dictionary<string, string[]> MirroredProperties = new Dictionary<string, string[]>
        {
            { nameof(PageTitle), new[] { nameof(ComponentPageModel.PageTitle), nameof(ComponentPageModel.HasPageTitle) } },
            { nameof(PageSubTitle), new[] { nameof(ComponentPageModel.PageSubTitle), nameof(ComponentPageModel.HasSubTitle) } },
            { nameof(IsValid), new[] { nameof(ComponentPageModel.IsValid), nameof(ComponentPageModel.PrimaryButtonOpacity) } },
            { nameof(IsPrimaryButtonVisible), new[] { nameof(ComponentPageModel.IsPrimaryButtonVisible) } },
            { nameof(IsSecondaryButtonVisible), new[] { nameof(ComponentPageModel.IsSecondaryButtonVisible) } },
            { nameof(IsModal), new[] { nameof(ComponentPageModel.IsModal) } },
            { nameof(ServerErrorMessage), new[] { nameof(ComponentPageModel.ServerErrorMessage) } },
            { nameof(ScrollOrientation), new[] { nameof(ComponentPageModel.ScrollOrientation) } },
        };

        protected ComponentContentBaseViewModel()
        {
            PrimaryCommand = new BaseCommand(async _ => await Primary());
            SecondaryCommand = new BaseCommand(async _ => await ComponentService.InvokeSecondary());
            CancelCommand = new BaseCommand(async _ => await Cancel());

            IsPrimaryButtonVisible = true;
            IsSecondaryButtonVisible = true;
            ScrollOrientation = ScrollOrientation.Vertical;

            PropertyChanged += ForwardToPageModel;
        }

        public ComponentPageModel PageModel { get; private set; }

        public IComponentService ComponentService { get; private set; }

        public string PageTitle
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string PageSubTitle
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public bool IsValid
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool IsPrimaryButtonVisible
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool IsSecondaryButtonVisible
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// A modal step is pushed modally over the flow and popped when going back.
        /// </summary>
        public bool IsModal
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public string ServerErrorMessage
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public ScrollOrientation ScrollOrientation
        {
            get => GetField<ScrollOrientation>();
            set => SetField(value);
        }

        public bool ShowKeyboard
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ICommand PrimaryCommand { get; }

        public ICommand SecondaryCommand { get; }

        /// <summary>
        /// Attaches the step to the page model showing it and the flow it belongs to, then runs the
        /// step's own initialisation.
        /// </summary>
        public async Task Init(ComponentPageModel pageModel, IComponentService componentService)
        {
            PageModel = pageModel;
            ComponentService = componentService;

            await Init();
        }

        protected virtual Task Init() => Task.CompletedTask;

        protected virtual Task Primary() => ComponentService.InvokePrimary();

        protected virtual Task Cancel() => ComponentService.InvokeCancel();

        /// <summary>
        /// Called when a flow starts and after it closes, so a reused step starts again from its
        /// defaults.
        /// </summary>
        public virtual void Reset()
        {
            ServerErrorMessage = null;
            IsPrimaryButtonVisible = true;
            IsSecondaryButtonVisible = true;
            ShowKeyboard = false;
        }

        private void ForwardToPageModel(object sender, PropertyChangedEventArgs args)
        {
            if (PageModel == null || args.PropertyName == null || !MirroredProperties.TryGetValue(args.PropertyName, out var pageModelProperties))
                return;

            foreach (var pageModelProperty in pageModelProperties)
            {
                PageModel.OnPropertyChanged(pageModelProperty);
            }
        }
    }
}
