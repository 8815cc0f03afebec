/*
 * A Xamarin.Forms list cell that shows one badge's Lottie animation and plays it only while that
 * badge is the selected one. The constructor subscribes the cell to badge-selection messages, and
 * the handler compares badge ids to either load and start the animation or pause it. ParentContext
 * gives the cell its page model, which OnAppearing and the finish handler use through the selected
 * index and selected badge.
 */
using System;
using System.Threading.Tasks;
using Lottie.Forms;
using AlviVel.Common.Domain;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Badges;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views.Badges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BadgeDetailViewCell : ViewCell
    {
        /// <summary>
        /// The cell's BindingContext holds its own badge item, so the page model comes in through
        /// this separate property.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(BadgeDetailViewCell), default(object), propertyChanged: OnParentContextPropertyChanged, defaultBindingMode: BindingMode.OneWay);

        public object ParentContext
        {
            get { return this.GetValue(BadgeDetailViewCell.ParentContextProperty); }
            set { this.SetValue(BadgeDetailViewCell.ParentContextProperty, value); }
        }

        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
            {
                ((BadgeDetailViewCell)bindable).ParentContext = newValue;
            }
        }

        /// <summary>
        /// Resolves the messenger from the container so the cell can be built without arguments, as
        /// XAML templates do.
        /// </summary>
        public BadgeDetailViewCell() : this(AlviVelIoC.Resolve<IMessenger>())
        {
        }

        public BadgeDetailViewCell(IMessenger messenger)
        {
            InitializeComponent();

            // Every cell subscribes, so each selection message reaches all live cells.
            messenger.Subscribe<BadgeDetailItemSelectedMessage>(this, HandleBadgeDetailItemSelected);
        }

        /// <summary>
        /// if it is current badge item on page, then change animation file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="message"></param>
        private void HandleBadgeDetailItemSelected(object sender, BadgeDetailItemSelectedMessage message)
        {
            if (this.BindingContext is BadgeViewModel viewModel)
            {
                // With cells for badges 3 and 5 and a message for badge 5, cell 5 loads its
                // animation file and starts it, while cell 3 pauses.
                if (viewModel.DomainBadge.Id == message.Badge.DomainBadge.Id)
                {
                    this.AnimationView.Animation = viewModel.AnimationFileName;
                    LottieAnimationHelper.AnimationStarted(this.AnimationView, viewModel);
                }
                else
                {
                    this.AnimationView.Pause();
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (this.ParentContext is BadgeDetailPageModel parentContext)
            {
                // "update" the selected index to trigger the events if this item is selected
                parentContext.SelectedBadgeIndex = parentContext.SelectedBadgeIndex;
            }
        }

        private void AnimationView_OnFinish(object sender, EventArgs e)
        {
            if (this.ParentContext is BadgeDetailPageModel pageModel)
            {
                // The helper runs on a thread-pool thread and is awaited there, so the finish
                // event returns at once. It is given the page's selected badge, not this cell's
                // own item.
                Task.Run(async () =>
                {
                    await LottieAnimationHelper.AnimationFinished(this.AnimationView, pageModel.SelectedBadge);
                });
            }
        }
    }
}
