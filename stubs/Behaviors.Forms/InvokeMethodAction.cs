// Stand-in for Behaviors.Forms (assembly Behaviors): calls a method of an object.
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Behaviors
{
    public class InvokeMethodAction : BindableObject, IAction
    {
        public static readonly BindableProperty TargetObjectProperty =
            BindableProperty.Create(nameof(TargetObject), typeof(object), typeof(InvokeMethodAction), null);

        public static readonly BindableProperty MethodNameProperty =
            BindableProperty.Create(nameof(MethodName), typeof(string), typeof(InvokeMethodAction), null);

        /// <summary>
        /// The object whose method is called; when not set, the element the behavior is attached
        /// to.
        /// </summary>
        public object TargetObject
        {
            get => GetValue(TargetObjectProperty);
            set => SetValue(TargetObjectProperty, value);
        }

        /// <summary>
        /// Name of a public method taking no arguments.
        /// </summary>
        public string MethodName
        {
            get => (string)GetValue(MethodNameProperty);
            set => SetValue(MethodNameProperty, value);
        }

        public async Task<bool> Execute(object sender, object parameter)
        {
            object target = TargetObject ?? sender;
            MethodInfo method = target?.GetType().GetRuntimeMethods()
                .FirstOrDefault(m => m.Name == MethodName && m.IsPublic && m.GetParameters().Length == 0);
            if (method == null)
            {
                return false;
            }

            // A method that returns a task is awaited, so the next action runs after it.
            if (method.Invoke(target, null) is Task task)
            {
                await task;
            }

            return true;
        }
    }
}
