using System;

namespace Cyvora.CLRxLint {
    /// <summary>
    /// Structured exception handler descriptor.
    /// Holds info about type and labels (tryBegin, tryEnd, handlerBegin and handlerEnd)
    /// of the exception handler.
    /// </summary>
    internal class SEHDescriptor : CLRxLintDescriptor {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------

        /// <summary>
        /// Type of the exception handler.
        /// </summary>
        private SEHTypes type;

        /// <summary>
        /// Array of labels tryBegin, tryEnd, handlerBegin and handlerEnd.
        /// </summary>
        private int[] labels;

        /// <summary>
        /// Class name descriptor.
        /// </summary>
        private ClassNameDescriptor classNameDx;

        /// <summary>
        /// Source info.
        /// </summary>
        private SourceInfoDescriptor srcInfoDx = null;

        /// <summary>
        /// A flag callers can set on a handler; nothing in this class reads it.
        /// </summary>
        private bool used = false;

        //---------------------------------------------------
        // Constructors
        //---------------------------------------------------

        internal SEHDescriptor(SEHTypes type, int l1, int l2, int l3, int l4) : base() {
            this.type = type;
            // Order is tryBegin, tryEnd, handlerBegin, handlerEnd, and the properties below read
            // by these indexes.
            this.labels = new int[]{l1, l2, l3, l4};
        }

        //---------------------------------------------------
        // Properties
        //---------------------------------------------------

        /// <summary>
        /// Class name descriptor.
        /// </summary>
        internal ClassNameDescriptor ClassNameDx {
            get {
                return classNameDx;
            }

            set {
                classNameDx = value;
            }
        }
        
        /// <summary>
        /// Type of the exception handler.
        /// </summary>
        internal SEHTypes Type {
            get {
                return type;
            }
        }
        
        /// <summary>
        /// Label tryBegin.
        /// </summary>
        internal int TryBegin {
            get {
                return labels[0];
            }
        }

        /// <summary>
        /// Label tryEnd.
        /// </summary>
        internal int TryEnd {
            get {
                return labels[1];
            }
        }

        /// <summary>
        /// Label handlerBegin.
        /// </summary>
        internal int HandlerBegin {
            get {
                return labels[2];
            }
        }

        /// <summary>
        /// Label handlerEnd.
        /// </summary>
        internal int HandlerEnd {
            get {
                return labels[3];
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

        internal bool Used {
            get {
                return used;
            }

            set {
                used = value;
            }
        }
    }
}
