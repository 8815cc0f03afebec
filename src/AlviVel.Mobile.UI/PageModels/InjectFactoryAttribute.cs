using System;

namespace AlviVel.Mobile.UI.PageModels
{
    /// <summary>
    /// Marks a page model constructor parameter that is supplied with the page factory.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class InjectFactoryAttribute : Attribute
    {
    }
}
