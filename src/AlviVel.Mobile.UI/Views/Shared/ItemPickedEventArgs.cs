/*
 * Wraps a picker change in event args: an immutable command records the change kind, an
 * identifier, the previous and target values and an extra context object, and the event args carry
 * it as Change.
 */
using System;
using System.Runtime.CompilerServices;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Views.Shared
{
    public class ItemPickerCommand
    {
        public ItemPickerCommand(string identifier, ChangeType type, object previous, object target, object contextParameter)
        {
            Identifier = identifier;
            Type = type;
            Previous = previous;
            Target = target;
            ContextParameter = contextParameter;
        }

        /// <summary>
        /// With only the kind given, Identifier, Previous, Target and ContextParameter stay null.
        /// </summary>
        public ItemPickerCommand(ChangeType type)
        {
            Type = type;
        }

        public string Identifier { get; }
        public ChangeType Type { get; }
        public object Target { get; }
        public object Previous { get; }

        public object ContextParameter { get; }
    }

    public class ItemPickedEventArgs : EventArgs
    {
        public ItemPickedEventArgs(ItemPickerCommand itemPickerChange)
        {
            Change = itemPickerChange;
        }

        public ItemPickerCommand Change { get; }
    }
}
