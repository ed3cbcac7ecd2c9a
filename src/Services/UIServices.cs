namespace Melmedex.Prireza.CoreDotNet.Services
{
    /// <summary>
    /// Hides the UI Services implementation from the Sandbox implementation to reduce
    /// complexity in the Sandbox implementation.
    /// 
    /// Internally, this object holds a delegate to an implementation of UI Services.
    /// Every method that calls any method of the internal delegate must first check
    /// whether the internal delegate has been initialized (the internal delegate is
    /// only initialized in primary threads where UI services is relevant.)
    /// </summary>
    public class UIServices
    {
        /// <summary>
        /// Sets a delegate to a valid instance of UIServices. This should only
        /// be called in primary app domains (where UI, etc. do make sense, and
        /// where there is an ACT with UI Services.
        /// </summary>
        /// <param name="serviceDelegate"> A non-null instance of a
        /// UI services implementation. </param>
        public static void SetUIServicesImpl(IUIServices serviceDelegate)
        {
            // Null is accepted and makes the service unavailable again, because every wrapper
            // checks for null first.
            gDelegate = serviceDelegate;
        }

        /// <summary>
        /// Returns true if UIServices are available. User interface services are
        /// only available in certain app domains (i.e. a "Primary App Domain").
        /// </summary>
        /// <returns>
        /// A boolean value which is true if the UI services delegate has been set
        /// to a non-null value, and false otherwise.
        /// </returns>
        public static bool IsAvailable() { return gDelegate != null; }

        public static bool IsQuitApplicationAllowed()
        {
            // With no implementation set, quitting is reported as not allowed.
            return gDelegate != null && gDelegate.IsQuitApplicationAllowed();
        }
        public static void HandleQuitApplication()
        {
            if (gDelegate != null)
                gDelegate.HandleQuitApplication();
        }
        private static IUIServices gDelegate = null;
    }
}
