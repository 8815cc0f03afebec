// Stand-in for Behaviors.Forms (assembly Behaviors): fades an element to an opacity.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Behaviors
{
    public class FadeAction : BindableObject, IAction
    {
        public static readonly BindableProperty TargetObjectProperty =
            BindableProperty.Create(nameof(TargetObject), typeof(object), typeof(FadeAction), null);

        public static readonly BindableProperty FinalOpacityProperty =
            BindableProperty.Create(nameof(FinalOpacity), typeof(double), typeof(FadeAction), 1.0);

        public static readonly BindableProperty DurationProperty =
            BindableProperty.Create(nameof(Duration), typeof(int), typeof(FadeAction), 250);

        public static readonly BindableProperty AwaitProperty =
            BindableProperty.Create(nameof(Await), typeof(bool), typeof(FadeAction), false);

        /// <summary>
        /// The element to fade; when not set, the element the behavior is attached to.
        /// </summary>
        public object TargetObject
        {
            get => GetValue(TargetObjectProperty);
            set => SetValue(TargetObjectProperty, value);
        }

        public double FinalOpacity
        {
            get => (double)GetValue(FinalOpacityProperty);
            set => SetValue(FinalOpacityProperty, value);
        }

        /// <summary>
        /// Length of the fade in milliseconds.
        /// </summary>
        public int Duration
        {
            get => (int)GetValue(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        /// <summary>
        /// Whether the next action waits for the fade to end.
        /// </summary>
        public bool Await
        {
            get => (bool)GetValue(AwaitProperty);
            set => SetValue(AwaitProperty, value);
        }

        public async Task<bool> Execute(object sender, object parameter)
        {
            if (!((TargetObject ?? sender) is VisualElement element))
            {
                return false;
            }

            Task<bool> fade = element.FadeTo(FinalOpacity, (uint)Duration);
            if (Await)
            {
                await fade;
            }

            return true;
        }
    }
}
