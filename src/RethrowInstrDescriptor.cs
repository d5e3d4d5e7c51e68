namespace Cyvora.CLRxLint {
    /// <summary>
    /// Descriptor of the CIL rethrow instruction.
    /// </summary>
    internal class RethrowInstrDescriptor : InstrDescriptor {
        //---------------------------------------------------
        // Constructors
        //---------------------------------------------------

        internal RethrowInstrDescriptor(InstrIds id, int label) : base(id, label) {
        }
    }
}
