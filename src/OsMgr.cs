/*
 * Hands every caller one lazily created IOsInterface, held in a static field.
 */
namespace Cyvora.CLRxLint {
    /// <summary>
    /// OS manager.
    /// </summary>
    internal class OsMgr {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------
        private static IOsInterface impl = null;

        //---------------------------------------------------
        // Public
        //---------------------------------------------------
        /// <summary>
        /// OS interface implementation.
        /// </summary>
        internal static IOsInterface Impl {
            get {
                // The first access creates a Win32 implementation without any platform check;
                // later accesses return that same instance.
                if (impl == null) {
                    impl = new Win32();
                }
                
                Assertion.Invariant(impl != null, "Can't create OS interface implementation.");
                return impl;
            }
        }
    }
}
