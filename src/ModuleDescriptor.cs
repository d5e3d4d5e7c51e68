using System;
using System.Collections;
using System.Reflection;

namespace Cyvora.CLRxLint {
    /// <summary>
    /// Descriptor of .NET Modue.
    /// </summary>
    internal class ModuleDescriptor : CLRxLintDescriptor {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------
        /// <summary>
        /// Assembly descriptor that contains this module.
        /// </summary>
        private AsmDescriptor asmDx;

        /// <summary>
        /// Module.
        /// </summary>
        private Module module;
        
        /// <summary>
        /// The default "*" is reported by GetSrcExtSpec until a real extension is set.
        /// </summary>
        private string srcExt = "*";

        /// <summary>
        /// List of method descriptors (global functions).
        /// </summary>
        private ArrayList globals = new ArrayList();

        /// <summary>
        /// Map of class descriptors: Map(String, ClassDescriptor).
        /// </summary>
        private Hashtable classes = new Hashtable();
        
        //---------------------------------------------------
        // Constructors
        //---------------------------------------------------

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="asmDx">Assembly descriptor that contains this module.</param>
        /// <param name="module">Module info.</param>
        internal ModuleDescriptor(AsmDescriptor asmDx, Module module) {
            this.asmDx = asmDx;
            this.module = module;
        }

        
        //---------------------------------------------------
        // Internal
        //---------------------------------------------------

        /// <summary>
        /// Add global mthod descriptor into list of this module.
        /// </summary>
        /// <param name="methodDx">Method descriptor.</param>
        internal void AddMethod(MethodDescriptor methodDx) {
            // Appends without checking, so duplicates are possible. ContainsMethod searches
            // linearly.
            globals.Add(methodDx);
        }

        /// <summary>
        /// Add class descriptor into the list of this module.
        /// </summary>
        /// <param name="classDx">Class descriptor.</param>
        internal void AddClass(ClassDescriptor classDx) {
            // Keyed by the unqualified class name, so a second class with the same name replaces
            // the first.
            classes[classDx.ClassNameDx.ClassName] = classDx;
        }

        /// <summary>
        /// Checks whether the method is in the list.
        /// </summary>
        /// <param name="info">Method info.</param>
        /// <returns>True if found, otherwise false.</returns>
        internal bool ContainsMethod(MethodBase info) {
            for(int i = 0; i < globals.Count; i++) {
                if (((MethodDescriptor)globals[i]).Info.Equals(info)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether the method is in the list.
        /// </summary>
        /// <param name="name">Method name.</param>
        /// <returns>True if found, otherwise false.</returns>
        internal bool ContainsMethod(string name) {
            for(int i = 0; i < globals.Count; i++) {
                if (((MethodDescriptor)globals[i]).Name.Equals(name)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether a class with the requested name is in the list.
        /// </summary>
        /// <param name="name">Class name.</param>
        /// <returns>True if found, otherwise false.</returns>
        internal bool ContainsClass(string name) {
            return classes.ContainsKey(name);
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
            // The cast throws when obj is not a ModuleDescriptor.
            return module.Equals(((ModuleDescriptor)obj).Module);
        }

        /// <override/>
        public override int GetHashCode() {
            return module.GetHashCode();
        }

        //---------------------------------------------------
        // Public
        //---------------------------------------------------

        /// <summary>
        /// Gets class descriptor from the list.
        /// </summary>
        /// <param name="className">Class name.</param>
        /// <returns>Class descriptor.</returns>
        internal ClassDescriptor GetClassDx(string className) {
            // Returns null when the class is absent.
            return (ClassDescriptor)classes[className];
        }

        /// <summary>
        /// Find global method descriptors that are overloaded and mark them.
        /// </summary>
        internal void MarkOverloadedMethods() {
            // With 0 or 1 globals the loop does not run. Methods already marked are skipped as the
            // outer candidate, but the inner scan still compares against later ones.
            int n = globals.Count-1;
            for (int i = 0; i < n; i++) {
                MethodDescriptor mdescr = (MethodDescriptor)globals[i];
                if (!mdescr.IsOverloaded) {
                    for (int j = i+1; j < globals.Count; j++) {
                        MethodDescriptor mdescr2 = (MethodDescriptor)globals[j];
                        // Marks both members of each matching pair. Example: f, g, f marks indexes
                        // 0 and 2.
                        if (!mdescr2.IsOverloaded && mdescr2.Name.Equals(mdescr.Name)) {
                            mdescr2.IsOverloaded = mdescr.IsOverloaded = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Number of global method descriptors in the list.
        /// </summary>
        internal int GlobalsCount {
            get { return globals.Count;}
        }
        
        /// <summary>
        /// List of global method descriptors.
        /// </summary>
        internal ArrayList Globals {
            get { return globals;}
        }

        /// <summary>
        /// List of class descriptors.
        /// </summary>
        internal ICollection Classes {
            get { return classes.Values;}
        }
        
        /// <summary>
        /// Assembly descriptor that contains this module.
        /// </summary>
        internal AsmDescriptor AsmDx {
            get { return asmDx;}
        }

          /// <summary>
        /// Module.
        /// </summary>
        internal Module Module {
            get { return module;}
        }


        /// <summary>
        /// Module name.
        /// </summary>
        internal string Name {
            get { return module.Name;}
        }

        /// <summary>
        /// Transient module name.
        /// </summary>
        internal string ScopeName {
            get { return module.ScopeName;}
        }        
        
        /// <summary>
        /// Number of class descriptors in the list.
        /// </summary>
        internal int ClassCount {
            get { return classes.Count;}
        }


        internal string SrcExt {
            get {
                return srcExt;
            }

            set {
                srcExt = value;
            }
        }
    }
}
