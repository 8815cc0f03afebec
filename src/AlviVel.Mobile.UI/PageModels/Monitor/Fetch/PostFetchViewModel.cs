/*
 * A base class for post-fetch modal screens. It holds the bindable title, animation, button and
 * overlay properties, and a CancelCommand that pops the modal. Each subclass supplies
 * MillisecondsToWaitBeforeSelfClosing. StartAutoCloseProcedure waits that long in a background
 * task and then pops the modal, or does nothing when the subclass returns Nothing.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Async;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Fetch
{
    public abstract class PostFetchViewModel : BasePageModel
    {
        readonly ILogger _logger;

        protected readonly IOpenUrlService _openUrlService;

        protected readonly IModalService _modalService;

        protected PostFetchViewModel(IModalService modalService,
                                        IOpenUrlService openUrlService,
                                        ILogger logger)
        {
            _modalService = modalService;
            _logger = logger;
            _openUrlService = openUrlService;

            // The cancel command is created in the constructor, so every subclass has one from the
            // start.
            CancelCommand = new BaseCommand(async (obj) =>
            {
                await _modalService.Pop();
            });
        }

        /// <summary>
        /// Nothing turns off auto-close; a value is the delay in milliseconds passed to Task.Delay.
        /// </summary>
        protected abstract Maybe<int> MillisecondsToWaitBeforeSelfClosing { get; }

        protected async Task StartAutoCloseProcedure()
        {
            if (MillisecondsToWaitBeforeSelfClosing.HasValue)
            {
                // The delay and the pop run through BackgroundTasks using this logger, labelled
                // with this method's name.
                BackgroundTasks backgroundTasks = new BackgroundTasks(_logger);

                await backgroundTasks.StartInBackground(async () =>
                {
                    // The delay property is read again here, inside the background work, after the
                    // HasValue check above.
                    await Task.Delay(MillisecondsToWaitBeforeSelfClosing.Value);

                    await _modalService.Pop();
                },
                nameof(StartAutoCloseProcedure)
                );
            }
        }

        public string TitleResource
        {
            get => this.GetField<string>();
            set => this.SetField(value);
        }

        public string AnimationSource
        {
            get => this.GetField<string>();
            set => this.SetField(value);
        }

        public bool AnimationPlayState
        {
            get => this.GetField<bool>();
            set => this.SetField(value);
        }

        public string BottomButtonText
        {
            get => this.GetField<string>();
            set => this.SetField(value);
        }

        public ICommand CancelCommand
        {
            get => this.GetField<ICommand>();
            set => this.SetField(value);
        }

        public bool ShowFetchOverlay
        {
            get => this.GetField<bool>();
            set => this.SetField(value);
        }

        /// <summary>
        /// Recomputed from the resource and upper-cased on every read, without any change
        /// notification.
        /// </summary>
        public string FetchOverlayPointsText => DogsResources.Points.ToUpper();
    }
}
