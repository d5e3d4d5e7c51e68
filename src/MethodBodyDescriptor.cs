using System;
using System.Collections;

namespace Cyvora.CLRxLint {
    /// <summary>
    /// Method body descriptor.
    /// Holds array of <see cref="InstrDescriptor"/> and <see cref="SEHDescriptor"/> descriptors
    /// for the method.
    /// </summary>
    internal class MethodBodyDescriptor : CLRxLintDescriptor {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------

        /// <summary>
        /// Method desriptor.
        /// </summary>
        private MethodDescriptor methodDx;

        /// <summary>
        /// List of instruction descriptors.
        /// </summary>
        private ArrayList instrs = new ArrayList();

        /// <summary>
        /// List of structured exception handlers.
        /// </summary>
        private ArrayList sehs = new ArrayList();
        
        /// <summary>
        /// Instructions and handlers are stored in the order they are added, and indexes follow
        /// that order.
        /// </summary>
        internal MethodBodyDescriptor(MethodDescriptor methodDx) : base() {
            this.methodDx = methodDx;
        }
        //---------------------------------------------------
        // Internal
        //---------------------------------------------------

        /// <summary>
        /// Add instruction descriptor into list.
        /// </summary>
        /// <param name="d">Instruction descriptor.</param>
        internal void AddInstr(InstrDescriptor d) {
            instrs.Add(d);
        }

        /// <summary>
        /// Add structured exception handler into list.
        /// </summary>
        /// <param name="d">Structured exception handler descriptor.</param>
        internal void AddSEH(SEHDescriptor d) {
            sehs.Add(d);
        }

       
        //---------------------------------------------------
        // Properties
        //---------------------------------------------------

        /// <summary>
        /// Method descriptor.
        /// </summary>
        internal MethodDescriptor MethodDx {
            get {
                return methodDx;
            }
        }

        /// <summary>
        /// Number of instruction descriptors in the list.
        /// </summary>
        internal int InstrCount {
            get {
                return instrs.Count;
            }
        }

        /// <summary>
        /// Number of structured exception handler descriptors.
        /// </summary>
        internal int SehCount {
            get {
                return sehs.Count;
            }
        }
        
        //---------------------------------------------------
        // Operators
        //---------------------------------------------------

        /// <summary>
        /// Gets instruction descriptor from list.
        /// </summary>
        /// <param name="i">Index of the instruction descriptor in the list.</param>
        /// <returns>Instruction descriptor.</returns>
        internal InstrDescriptor GetInstrDx(int i) {
            // Throws ArgumentOutOfRangeException when i is outside 0..InstrCount-1.
            return (InstrDescriptor)instrs[i];
        }

        /// <summary>
        /// Exposes the live list, so changes made through it affect SehCount and GetSehDx.
        /// </summary>
        internal IList Sehs {
            get {
                return sehs;
            }
        }

        /// <summary>
        /// Exposes the live list, so changes made through it affect InstrCount and GetInstrDx.
        /// </summary>
        internal IList Instrs {
            get {
                return instrs;
            }
        }
        
        /// <summary>
        /// Gets structured exception handler descriptor from list.
        /// </summary>
        /// <param name="i">Index of the instruction descriptor in the list.</param>
        /// <returns>Instruction descriptor.</returns>
        internal SEHDescriptor GetSehDx(int i) {
            // Throws ArgumentOutOfRangeException when i is outside 0..SehCount-1.
            return (SEHDescriptor)sehs[i];
        }
    }
}
