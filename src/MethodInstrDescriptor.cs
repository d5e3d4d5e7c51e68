/*
 * Describes a CIL method invocation instruction by adding the called method's descriptor to the id
 * and label stored by InstrDescriptor.
 */
namespace Cyvora.CLRxLint {
    /// <summary>
    /// Descriptor of the CIL method invocation instruction.
    /// </summary>
    internal class MethodInstrDescriptor : InstrDescriptor {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------
        private MethodDescriptor methodDx;

        //---------------------------------------------------
        // Constructors
        //---------------------------------------------------

        internal MethodInstrDescriptor(InstrIds id, int label, MethodDescriptor methodDx) : base(id, label) {
            this.methodDx = methodDx;
        }

        //---------------------------------------------------
        // Properties
        //---------------------------------------------------

        /// <summary>
        /// Called method descriptor.
        /// </summary>
        internal MethodDescriptor MethodDx {
            // Returns the descriptor given to the constructor; there is no setter, so the call
            // target is fixed once the instruction descriptor is built.
            get {
                return methodDx;
            }
        }
    }
}
