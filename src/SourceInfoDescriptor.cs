using Cyvora.CLRxLint.Attrs;

namespace Cyvora.CLRxLint {
    /// <summary>
    /// Source info descriptor.
    /// Holds info about file name, line and col.
    /// </summary>
    internal class SourceInfoDescriptor : CLRxLintDescriptor {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------

        private int line = -1;
        /// <summary>
        /// -1 means the value is unknown. The two-argument constructor leaves col at -1.
        /// </summary>
        private int col = -1;
        private string fileName = null;

        //---------------------------------------------------
        // Constructors
        //---------------------------------------------------

        internal SourceInfoDescriptor() : base() {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="line">Line in code.</param>
        /// <param name="col">Col in code.</param>
        internal SourceInfoDescriptor(string fileName, int line, int col) : base() {
            this.fileName = fileName;
            this.line = line;
            this.col = col;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="line">Line in code.</param>
        internal SourceInfoDescriptor(string fileName, int line) : base() {
            this.fileName = fileName;
            this.line = line;
        }

        /// <summary>
        /// Copies the values, so the two descriptors can be changed independently.
        /// </summary>
        internal SourceInfoDescriptor(SourceInfoDescriptor dx) : base() {
            this.fileName = dx.FileName;
            this.line = dx.Line;
            this.col = dx.Col;
        }

        //---------------------------------------------------
        // Internal
        //---------------------------------------------------

        /// <summary>
        /// Clears info.
        /// </summary>
        internal void Reset() {
            fileName = null;
            line = -1;
            col = -1;
        }

        /// <summary>
        /// Checks whether the filed are defined.
        /// </summary>
        internal bool IsDefined {
            get {
                // Needs a file and a line, but the column may remain -1.
                return fileName != null && line != -1;
            }
        }
        
        //---------------------------------------------------
        // Properties
        //---------------------------------------------------
        /// <summary>
        /// File name.
        /// </summary>
        internal string FileName {
            get {
                return fileName;
            }

            set {
                fileName = value;
            }
        }

        /// <summary>
        /// Line in code.
        /// </summary>
        internal int Line {
            get {
                return line;
            }

            set {
                line = value;
            }
        }

        /// <summary>
        /// Col in code.
        /// </summary>
        internal int Col {
            get {
                return col;
            }

            set {
                col = value;
            }
        }
    }
}
