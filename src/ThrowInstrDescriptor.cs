namespace Cyvora.CLRxLint {
    /// <summary>
    /// Descriptor of the CIL throw instruction.
    /// </summary>
    internal class ThrowInstrDescriptor : InstrDescriptor {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------

        /// <summary>
        /// Entity of the previous instruction.
        /// </summary>
        private TokIds prevInstr;
        
        //---------------------------------------------------
        // Constructors
        //---------------------------------------------------

        internal ThrowInstrDescriptor(InstrIds id, int label, TokIds prevInstr) : base(id, label) {
            // Records what preceded the throw, which can be used to infer the thrown type.
            this.prevInstr = prevInstr;
        }

        //---------------------------------------------------
        // Properties
        //---------------------------------------------------
        /// <summary>
        /// Entity of the previous instruction.
        /// </summary>
        internal TokIds PrevInstr {
            get {
                return prevInstr;
            }
        }
    }
}
