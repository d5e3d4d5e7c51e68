using System;
using System.Collections;

namespace Cyvora.CLRxLint {
    /// <summary>
    /// Method signature descriptor.
    /// </summary>
    internal class SignatureDescriptor : CLRxLintDescriptor {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------
        /// <summary>
        /// List of method argument descriptors.
        /// </summary>
        private ArrayList args = new ArrayList();
        //---------------------------------------------------
        // Internal
        //---------------------------------------------------

        /// <summary>
        /// Add argument descriptor into list.
        /// </summary>
        /// <param name="arg">Argument descriptor.</param>
        internal void Add(SigArgDescriptor arg) {
            args.Add(arg);
        }

        //---------------------------------------------------
        // Operators
        //---------------------------------------------------

        /// <summary>
        /// Number of method argument descriptors in list.
        /// </summary>
        internal int Count {
            get {
                return args.Count;
            }
        }

        //---------------------------------------------------
        // Operators
        //---------------------------------------------------

        /// <summary>
        /// Gets method argument descriptor by index.
        /// </summary>
        /// <param name="index">Index in the list.</param>
        /// <returns>Method argument descriptor.</returns>
        internal SigArgDescriptor this[int index] {
            get {
                // Throws ArgumentOutOfRangeException when index is outside 0..Count-1.
                return (SigArgDescriptor)args[index];
            }
        }
    }
}
