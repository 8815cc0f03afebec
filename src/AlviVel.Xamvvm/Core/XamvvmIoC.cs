using AlviVel.Xamvvm.Core.Dependencies;

namespace AlviVel.Xamvvm.Core
{
    public static class XamvvmIoC
    {
        private static IXamvvmIoC _instance;

        /// <summary>
        /// The container pages and page models are created with. Until the app sets one, a
        /// DefaultXamvvmIoC is used.
        /// </summary>
        public static IXamvvmIoC Instance
        {
            get => _instance ?? (_instance = new DefaultXamvvmIoC());
            set => _instance = value;
        }
    }
}
