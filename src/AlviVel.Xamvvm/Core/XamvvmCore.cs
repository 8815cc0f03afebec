namespace AlviVel.Xamvvm.Core
{
    public static class XamvvmCore
    {
        /// <summary>
        /// The factory behind every page, page model and navigation extension method.
        /// </summary>
        public static IBaseFactory CurrentFactory { get; private set; }

        public static void SetCurrentFactory(IBaseFactory factory)
        {
            CurrentFactory = factory;
        }

        internal static IBaseFactory Factory =>
            CurrentFactory ?? throw new XamvvmException("No page factory is set; call XamvvmCore.SetCurrentFactory first");
    }
}
