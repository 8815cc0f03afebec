namespace Microsoft.CodeAnalysis
{
#if NETSTANDARD

    using System;

    internal sealed class EmbeddedAttribute : Attribute
    {
    }
#endif
}
