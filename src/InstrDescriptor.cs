namespace Cyvora.CLRxLint {
    /// <summary>
    /// Base class for all CIL instruction descriptors.
    /// </summary>
    internal abstract class InstrDescriptor : CLRxLintDescriptor {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------

        /// <summary>
        /// CIL instruction id.
        /// </summary>
        private InstrIds id;
        
        /// <summary>
        /// Label of the instruction.
        /// </summary>
        private int label;

        /// <summary>
        /// Source info.
        /// </summary>
        private SourceInfoDescriptor srcInfoDx = null;
       

        //---------------------------------------------------
        // Constructors
        //---------------------------------------------------

        internal InstrDescriptor(InstrIds id, int label) : base() {
            // The label is this instruction's own position marker. SEH labels are expressed in the
            // same terms.
            this.id = id;
            this.label = label;
        }

        //---------------------------------------------------
        // Properties
        //---------------------------------------------------

        /// <summary>
        /// Label of the instruction.
        /// </summary>
        internal int Label {
            get {
                return label;
            }
        }

        /// <summary>
        /// CIL instruction id.
        /// </summary>
        internal InstrIds Id {
            get {
                return id;
            }
        }

        /// <summary>
        /// Source info.
        /// </summary>
        internal SourceInfoDescriptor SrcInfoDx {
            get {
                return srcInfoDx;
            }
            set {
                srcInfoDx = value;
            }
        }
    }
}
