using System;

namespace Cyvora.CLRxLint {
    /// <summary>
    /// Method argument descriptor.
    /// </summary>
    internal class SigArgDescriptor : CLRxLintDescriptor {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------

        /// <summary>
        /// Type of the method argument.
        /// </summary>
        private TypeDescriptor typeDx = null;

        /// <summary>
        /// Id of the method argument.
        /// </summary>
        private string id = null;
        
        /// <summary>
        /// Flag that the argument is Vararg.
        /// </summary>
        private bool isVararg = false;
        
        /// <summary>
        /// A typed argument; it is never a vararg.
        /// </summary>
        internal SigArgDescriptor(TypeDescriptor typeDx) : base() {
            this.typeDx = typeDx;
        }

        /// <summary>
        /// A vararg marker with a null TypeDx, so callers must check IsVararg before reading the
        /// type.
        /// </summary>
        internal SigArgDescriptor() : base() {
            isVararg = true;
        }

        //---------------------------------------------------
        // Properties
        //---------------------------------------------------
        /// <summary>
        /// Id of the method argument.
        /// </summary>
        internal string Id {
            get {
                return id;
            }

            set {
                id = value;
            }
        }

        /// <summary>
        /// Flag that the argument is Vararg.
        /// </summary>
        internal bool IsVararg {
            get {
                return isVararg;
            }
        }

        /// <summary>
        /// Type of the method argument.
        /// </summary>
        internal TypeDescriptor TypeDx {
            get {
                return typeDx;
            }
        }
    }
}
