/*
 * Checkbox view whose Checked state is a two-way bindable property. It raises CheckedChanged with
 * the new state when its CLR setter changes that state.
 */
using System;
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class CheckedChangedEventArgs : EventArgs
    {
        public CheckedChangedEventArgs(bool checkValue)
        {
            Checked = checkValue;
        }

        public bool Checked { get; }
    }

    public class CustomCheckBox : View
    {
        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;

        /// <summary>
        /// The change callback writes the new value back through the Checked setter.
        /// </summary>
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create<CustomCheckBox, bool>(
                p => p.Checked, false, BindingMode.TwoWay, propertyChanged: OnCheckedPropertyChanged);

        public bool Checked
        {
            get => (bool)GetValue(CheckedProperty);
            set
            {
                // SetValue below fires OnCheckedPropertyChanged, which assigns the same value back
                // to Checked. This check finds the value already stored, so the nested call does
                // nothing and the event is raised only once.
                if (Checked != value)
                {
                    SetValue(CheckedProperty, value);
                    CheckedChanged?.Invoke(this, new CheckedChangedEventArgs(value));
                }
            }
        }

        static void OnCheckedPropertyChanged(BindableObject bindable, bool oldvalue, bool newvalue)
        {
            var checkbox = (CustomCheckBox)bindable;
            checkbox.Checked = newvalue;
        }
    }
}
