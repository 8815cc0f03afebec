using System;

namespace AlviVel.Mobile.UI.PageModels
{
    /// <summary>
    /// Marks a page model constructor parameter that is supplied from the service container.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class InjectServiceAttribute : Attribute
    {
    }
}
