namespace Cyvora.CLRxLint {
    /// <summary>
    /// Base class for all desciptors.
    /// </summary>
    internal abstract class CLRxLintDescriptor {
        //---------------------------------------------------
        // Protected
        //---------------------------------------------------
        /// <summary>
        /// Abstract class.
        /// </summary>
        protected CLRxLintDescriptor() : base() {
        }
    }
}
