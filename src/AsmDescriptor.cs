using System;
using System.Collections;
using System.Reflection;

namespace Cyvora.CLRxLint {
    /// <summary>
    /// Assembly descriptor.
    /// Holds following info:
    /// <li> names,
    /// <li> modules, 
    /// <li> checked types.
    /// </summary>
    internal class AsmDescriptor : CLRxLintDescriptor {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------
        private Assembly asm;

        /// <summary>
        /// Holds the short assembly name from AssemblyName.Name, as opposed to FullName.
        /// </summary>
        private string name;

        /// <summary>
        /// Holds the checked Type objects in insertion order. Duplicates are not filtered.
        /// </summary>
        private ArrayList types = new ArrayList();

        /// <summary>
        /// Modules are indexed twice, by Name and by ScopeName, so lookups can use either form of
        /// the name.
        /// </summary>
        private Hashtable nameModules = new Hashtable(); // Map(name, dx)

        private Hashtable scopeNameModules = new Hashtable(); // Map(scopeName, dx)
        
        //---------------------------------------------------
        // Constructors
        //---------------------------------------------------

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="asm">Assembly.</param>
        internal AsmDescriptor(Assembly asm) : base() {
            this.asm = asm;
            this.name = asm.GetName().Name;
        }

        //---------------------------------------------------
        // Internal
        //---------------------------------------------------

        /// <summary>
        /// Adds type into the list of annotated types.
        /// </summary>
        /// <param name="type">A type.</param>
        internal void AddType(Type type) {
            types.Add(type);
        }

        /// <summary>
        /// Checks whether the type is in the list of annotated types
        /// or the type is a super type of one of the types from the list.
        /// </summary>
        /// <param name="type">Type to check.</param>
        /// <returns>True if is found, otherwise false.</returns>
        internal bool ContainsTypeOrSuperType(Type type) {
            // Matches the type itself or any subtype of a listed type. The Equals test is already
            // covered by IsAssignableFrom.
            foreach (Type element in types) {
                if (element.Equals(type) || element.IsAssignableFrom(type)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether the type is in the list of annotated types
        /// or the type is the subtype or supertype of one of the types from the list.
        /// </summary>
        /// <param name="type">Type to check.</param>
        /// <returns>True if is found, otherwise false.</returns>
        internal bool ContainsTypeOrHierarchyMember(Type type) {
            // Like ContainsTypeOrSuperType, but also matches when the given type is a base of a
            // listed type.
            foreach (Type element in types) {
                if (element.Equals(type) || element.IsAssignableFrom(type) || type.IsAssignableFrom(element)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds module descriptor to this assembly descriptor.
        /// </summary>
        /// <param name="moduleDx">Module descriptor.</param>
        internal void AddModule(ModuleDescriptor moduleDx) {
            // A module with an existing Name or ScopeName replaces the earlier entry without any
            // error.
            nameModules[moduleDx.Name] = moduleDx;
            scopeNameModules[moduleDx.ScopeName] = moduleDx;
        }

        /// <summary>
        /// Finds module descriptor.
        /// </summary>
        /// <param name="name">Name of the module, or transient name (scope name) or file name with any capitalization.</param>
        /// <returns>Module descriptor.</returns>
        internal ModuleDescriptor FindModule(string name) {
            ModuleDescriptor moduleDx;

            // The lookup key is lowercased but the stored key is not. A Name lookup therefore only
            // succeeds when module.Name is already lowercase; otherwise the ScopeName lookup is
            // tried with the exact case. The result is null if neither matches.
            moduleDx = (ModuleDescriptor)nameModules[name.ToLower()];
            if (moduleDx == null) {
                moduleDx = (ModuleDescriptor)scopeNameModules[name];
            }
            return moduleDx;
        }

        //---------------------------------------------------
        // Operators
        //---------------------------------------------------

        internal ModuleDescriptor this[string name] {
            get {
                return FindModule(name);
            }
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
            // Equality follows the wrapped Assembly. The cast throws InvalidCastException when obj
            // is not an AsmDescriptor.
            return ((AsmDescriptor)obj).asm.Equals(asm);
        }

        /// <override/>
        public override int GetHashCode() {
            return asm.GetHashCode();
        }

        //---------------------------------------------------
        // Properties
        //---------------------------------------------------

        /// <summary>
        /// Assembly.
        /// </summary>
        internal Assembly Asm {
            get {
                return asm;
            }
        }

        /// <summary>
        /// Full (unique) assembly name.
        /// </summary>
        internal string FullName {
            get {
                return asm.FullName;
            }
        }

        /// <summary>
        /// Assembly name.
        /// </summary>
        internal string DisplayName {
            get {
                return name;
            }
        }

        /// <summary>
        /// Number of modules in the assembly.
        /// </summary>
        internal int Count {
            get {
                // Counts entries by Name, so modules with duplicate names count once.
                return nameModules.Count;
            }
        }

        /// <summary>
        /// Returns true if no checked types have been added to the assembly.
        /// </summary>
        internal bool IsEmpty {
            get {
                return types.Count == 0;
            }
        }

        /// <summary>
        /// List of modules.
        /// </summary>
        internal ICollection Modules {
            get {
                return nameModules.Values;
            }
        }

        /// <summary>
        /// Returns a sequence of source extensions separated by comma.
        /// Used for info and debug messages.
        /// Extensions are gotten from modules.
        /// </summary>
        /// <returns>Source extensions.</returns>
        internal string GetSrcExtSpec() {
            ArrayList exts = new ArrayList();

            // Distinct extensions are kept in first-seen order. Hashtable enumeration order is
            // unspecified, so the output order may vary between runs. Example: modules with
            // "cs","cs","il" produce "cs,il".
            foreach (ModuleDescriptor mdescr in Modules) {
                if (!exts.Contains(mdescr.SrcExt)) {
                    exts.Add(mdescr.SrcExt);
                }
            }
            
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            
            for(int i = 0, n = exts.Count; i < n ; ++i) {
                if (i > 0) {
                    st.Append(',');
                }
                st.Append(exts[i]);
            }
            return st.ToString();
        }

        /// <summary>
        /// Returns list of checked types.
        /// </summary>
        internal ArrayList CheckedTypes {
            get {
                // Returns the live list, so callers' changes affect IsEmpty and the containment
                // checks.
                return types;
            }
        }
    }
}
