using System;

namespace Cyvora.CLRxLint {
    /// <summary>
    /// Class name descriptor.
    /// Holds info about:
    /// <li> unqualified class name,
    /// <li> module name,
    /// <li> qualified class name (with assembly name and optionally with module name).
    /// </summary>
    internal class ClassNameDescriptor : CLRxLintDescriptor {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------

        /// <summary>
        /// If the class name is resolved.
        /// In case of true, all <see cref="ModuleDescriptor"/> properties should be set.
        /// </summary>
        private bool isResolved;

        /// <summary>
        /// Module that contains the class.
        /// </summary>
        private ModuleDescriptor moduleDx;

        /// <summary>
        /// The name of module that contains the class as it is specified in the code.
        /// Can be transient or capitalized.
        /// </summary>
        private string qualifModuleName;

        /// <summary>
        /// The name of assembly that contains the class as it is specified in the code.
        /// Can be short or long, with or without capitalization.
        /// </summary>
        private string qualifAsmName;
        
        /// <summary>
        /// Unqualified class name. Module and assembly and full-qualified names can be stripped away.
        /// </summary>
        private string className;

        //---------------------------------------------------
        // Constructors
        //---------------------------------------------------

        /// <summary>
        /// Constructor.
        /// Used for resolved class names.
        /// </summary>
        /// <param name="moduleDx">Module that contains the class.</param>
        /// <param name="className">Unqualified class name. Module and assembly and full-qualified names can be stripped away.</param>
        internal ClassNameDescriptor(ModuleDescriptor moduleDx, string className) : base() {
            // Resolved form: the qualifiers are copied from the module. moduleDx must not be null,
            // and its AsmDx must be set.
            this.moduleDx = moduleDx;
            this.className = className;
            
            qualifModuleName = moduleDx.Name;
            qualifAsmName = moduleDx.AsmDx.DisplayName;
            isResolved = true;
        }

        /// <summary>
        /// The constructor.
        /// Use for not resolved class names.
        /// </summary>
        /// <param name="qualifAsmName">The name of assembly that contains the class as it is specified in the code. Can be short or long, with or without capitalization.</param>
        /// <param name="qualifModuleName">The name of module that contains the class as it is specified in the code. Can be transient or capitalized.</param>
        /// <param name="className">Unqualified class name. Module and assembly and full-qualified names can be stripped away.</param>
        internal ClassNameDescriptor(string qualifAsmName, string qualifModuleName, string className) : base() {
            // Unresolved form: the assembly name is required, but the module name may be null.
            Assertion.PreCondition(qualifAsmName != null);

            this.qualifAsmName = qualifAsmName;
            this.qualifModuleName = qualifModuleName;
            this.className = className;

            moduleDx = null;
            isResolved = false;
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
            ClassNameDescriptor descr = (ClassNameDescriptor)obj;

            // A resolved name never equals an unresolved one, even when both refer to the same
            // class.
            if (isResolved != descr.isResolved) {
                return false;
            }
            if (isResolved) {
                // Resolved names compare by module and class name.
                return moduleDx.Equals(descr.moduleDx) && className.Equals(descr.className);
            }
            // The unresolved constructor rejects a null qualifAsmName, so the module-name branch
            // is reached only if that precondition is not enforced.
            if (qualifAsmName == null) {
                return qualifModuleName.Equals(descr.qualifModuleName) && className.Equals(descr.className);
            }
            // Assembly names are compared case-sensitively here, even though the declared name may
            // differ in case.
            return qualifAsmName.Equals(descr.qualifAsmName) && className.Equals(descr.className);
        }

        /// <override/>
        public override int GetHashCode() {
            if (isResolved) {
                // Combines the same fields Equals uses, so equal descriptors hash alike.
                // Precedence is (h*31)^c; the multiplication may overflow, which wraps in the
                // default unchecked context.
                return moduleDx.GetHashCode() * 31 ^ className.GetHashCode();
            }
            return (qualifAsmName == null ? qualifModuleName.GetHashCode() : qualifAsmName.GetHashCode()) * 31 ^ className.GetHashCode();
        }

        //---------------------------------------------------
        // Properties
        //---------------------------------------------------

        /// <summary>
        /// Unqualified class name.
        /// Module and assembly and full-qualified names can be stripped away.
        /// </summary>
        internal string ClassName {
            get {
                return className;
            }
        }

        /// <summary>
        /// Module that contains the class.
        /// </summary>
        internal ModuleDescriptor ModuleDx {
            get {
                return moduleDx;
            }
            set {
                // Setting a module does not set isResolved, so Equals and GetHashCode keep using
                // the qualifier fields.
                moduleDx = value;
            }
        }
       
        /// <summary>
        /// If the class name is resolved.
        /// In case of true, all <see cref="ModuleDescriptor"/> properties should be set.
        /// </summary>
        internal bool IsResolved {
            get {
                return isResolved;
            }
        }

        /// <summary>
        /// The name of assembly that contains the class as it is specified in the code.
        /// Can be short or long, with or without capitalization.
        /// </summary>
        internal string QualifAsmName {
            get {
                return qualifAsmName;
            }
        }

        /// <summary>
        /// The name of module that contains the class as it is specified in the code.
        /// Can be transient or capitalized.
        /// </summary>
        internal string QualifModuleName {
            get {
                return qualifModuleName;
            }
        }
    }
}
