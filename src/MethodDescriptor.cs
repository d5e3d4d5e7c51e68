using System;
using System.Reflection;

using Cyvora.CLRxLint.Attrs;

namespace Cyvora.CLRxLint {
    /// <summary>
    /// Method descriptor.
    /// </summary>
    internal class MethodDescriptor : CLRxLintDescriptor {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------

        /// <summary>
        /// Method info.
        /// </summary>
        private MethodBase info;

        /// <summary>
        /// IL code of method body.
        /// </summary>
        private MethodBodyDescriptor bodyDx = null;

        /// <summary>
        /// Source info.
        /// </summary>
        private SourceInfoDescriptor srcInfoDx = null;

        /// <summary>
        /// ThrowsAttribute of the method.
        /// </summary>
        private Cyvora.CLRxLint.Attrs.ThrowsAttribute[] throwsAttrs = null;
        
        /// <summary>
        /// Flag that the method is overloaded.
        /// </summary>
        private bool overloaded = false;

        /// <summary>
        /// Module that contains this method.
        /// </summary>
        private ModuleDescriptor moduleDx;
        
        /// <summary>
        /// Class that contains the method.
        /// </summary>
        private ClassDescriptor classDx;

        /// <summary>
        /// Method state.
        /// </summary>
        private MethodState state;
        
        //---------------------------------------------------
        // Constructors
        //---------------------------------------------------
 
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="classDx">Class descriptor.</param>
        /// <param name="info">Method info.</param>
        internal MethodDescriptor(ClassDescriptor classDx, MethodBase info) : base() {
            this.classDx = classDx;
            this.info = info;
            // A class method takes its module from the class, so classDx must be non-null.
            moduleDx = classDx.ModuleDx;
            
            state = MethodState.RTTI_OK;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="moduleDx">Module descriptor.</param>
        /// <param name="info">Method info.</param>
        internal MethodDescriptor(ModuleDescriptor moduleDx, MethodBase info) : base() {
            this.moduleDx = moduleDx;
            this.info = info;
            // A null class marks a global method; IsGlobal tests exactly this.
            classDx = null;
            
            state = MethodState.RTTI_OK;
        }

        //---------------------------------------------------
        // System.Object
        //---------------------------------------------------

        /// <override/>
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            if (obj == this) {
                return true;
            }
            // Equality and hashing follow the reflected MethodBase. The cast throws when obj is of
            // another type.
            return ((MethodDescriptor)obj).info.Equals(info);
        }

        /// <override/>
        public override int GetHashCode() {
            return info.GetHashCode();
        }
        
        //---------------------------------------------------
        // Properties
        //---------------------------------------------------

        /// <summary>
        /// ThrowsAttribute of the method.
        /// </summary>
        internal Cyvora.CLRxLint.Attrs.ThrowsAttribute[] ThrowsAttrs {
            [Throws(typeof(AnalysesError))]
            get {
                // The attributes are read once and cached. Inherited attributes are excluded by
                // passing false. A method with none caches an empty array, and the empty array is
                // not null, so it is not reread.
                if (throwsAttrs == null) {
                    try {
                        object[] attrs = info.GetCustomAttributes(typeof(Cyvora.CLRxLint.Attrs.ThrowsAttribute), false);
                        
                        throwsAttrs = new Cyvora.CLRxLint.Attrs.ThrowsAttribute[attrs.Length];
                        for (int i = 0; i < attrs.Length; i++) {
                            throwsAttrs[i] = (Cyvora.CLRxLint.Attrs.ThrowsAttribute)attrs[i];
                        }
                    }
                    catch (TypeLoadException e) {
                        // A TypeLoadException is wrapped with the assembly descriptor, so the
                        // error can be attributed to the analysed assembly.
                        throw new AnalysesError(
                            String.Format("Can't load  'throws' attribute for method: {0}", Utils.GetMethodDesc(info)),
                            moduleDx.AsmDx,
                            e);
                    }
                }
                return throwsAttrs;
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

        /// <summary>
        /// Flag that the method is overloaded.
        /// </summary>
        internal bool IsOverloaded {
            get {
                return overloaded;
            }

            set {
                overloaded = value;
            }
        }

        private Type[] throwsType = null;

        /// <summary>
        /// Gets types in the ThrowsAttribute of the method.
        /// </summary>
        internal Type[] ThrowsTypes {
            [Throws(typeof(AnalysesError))]
            get {
                // The first pass sizes the array from every attribute's Count, and the second
                // copies in order. Example: attributes holding 2 and 1 types give [a0,a1,b0]. Both
                // passes must read the same cached ThrowsAttrs.
                if (throwsType == null) {
                    int n = 0;
                    foreach (Cyvora.CLRxLint.Attrs.ThrowsAttribute attr in ThrowsAttrs) {
                        n += attr.Count;
                    }
                    
                    throwsType = new Type[n];
                    {
                        int k = 0;
                        
                        foreach (Cyvora.CLRxLint.Attrs.ThrowsAttribute attr in ThrowsAttrs) {
                            for (int i = 0; i < attr.Count; i++) {
                                throwsType[k++] = attr[i];
                            }
                        }
                    }
                }
                return throwsType;
            }
        }

        /// <summary>
        /// Method info.
        /// </summary>
        internal MethodBase Info {
            get {
                return info;
            }
        }

        /// <summary>
        /// Method name.
        /// </summary>
        internal string Name {
            get {
                return info.Name;
            }
        }

        /// <summary>
        /// Class descriptor.
        /// </summary>
        internal ClassDescriptor ClassDx {
            get {
                return classDx;
            }
        }

        /// <summary>
        /// Module that contains this method.
        /// </summary>
        internal ModuleDescriptor ModuleDx {
            get {
                return moduleDx;
            }
        }

        /// <summary>
        /// Method parameters.
        /// </summary>
        internal ParameterInfo[] Params {
            get {
                // This calls GetParameters on every access; the result is not cached.
                return info.GetParameters();
            }
        }

        /// <summary>
        /// Global method.
        /// </summary>
        internal bool IsGlobal {
            get {
                return classDx == null;
            }
        }

        /// <summary>
        /// Method body.
        /// </summary>
        internal MethodBodyDescriptor BodyDx {
            get {
                return bodyDx;
            }

            set {
                bodyDx = value;
            }
        }

        /// <summary>
        /// Method state.
        /// </summary>
        internal MethodState State {
            get {
                return state;
            }

            set {
                state = value;
            }
        }
    }
}
