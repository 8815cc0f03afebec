#if NETSTANDARD2_1

namespace System.Runtime.CompilerServices
{
    // Workaround for compiling .NET Core 5 Records with .NET Standard 2.1
    public class IsExternalInit
    {
    }
}

#endif
