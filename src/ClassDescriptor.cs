using System;
using System.Collections;
using System.Reflection;

namespace Cyvora.CLRxLint {
    /// <summary>
    /// Class descriptor.
    /// </summary>
    internal class ClassDescriptor : CLRxLintDescriptor {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------
        
        /// <summary>
        /// Class name.
        /// <seealso cref="ClassNameDescriptor"/>
        /// </summary>
        private ClassNameDescriptor classNameDx;

        /// <summary>
        /// Module that contains this class.
        /// </summary>
        private ModuleDescriptor moduleDx;

        /// <summary>
        /// Methods defined in this class. Map(String, ArrayList(MehtodDescriptor)).
        /// </summary>
        private Hashtable methods = new Hashtable();

        /// <summary>
        /// Set once in the constructor and never changed afterwards.
        /// </summary>
        private bool isInterface;

        //---------------------------------------------------
        // Constructors
        //---------------------------------------------------
        
        /// <summary>
        /// </summary>
        /// <param name="moduleDx">Module that contains this class.</param>
        /// <param name="classNameDx">Class name.</param>
        /// <param name="isInterface">True if the class is descriptor of an interface. False if it is a descriptor of an object.</param>
        internal ClassDescriptor(ModuleDescriptor moduleDx, ClassNameDescriptor classNameDx, bool isInterface) : base() {
            this.moduleDx = moduleDx;
            this.classNameDx = classNameDx;
            this.isInterface = isInterface;
        }

        //---------------------------------------------------
        // Internal
        //---------------------------------------------------
        
        /// <summary>
        /// Adds method descr.
        /// </summary>
        /// <param name="methodDx">Method descriptor.</param>
        internal void AddMethod(MethodDescriptor methodDx) {
            // Methods are grouped by name only. Each overload is appended to the same list, and
            // that list feeds MarkOverloadedMethods.
            ArrayList list = (ArrayList)methods[methodDx.Name];
            
            if (list == null) {
                list = new ArrayList(1);
                methods[methodDx.Name] = list;
            }
            list.Add(methodDx);
        }

        /// <summary>
        /// Find method descriptors that are overloaded and mark them.
        /// </summary>
        internal void MarkOverloadedMethods() {
            // Any name with two or more entries marks every entry in its list. Single entries are
            // left untouched, so a flag set earlier is not cleared.
            foreach (ArrayList methodsWithSameName in methods.Values) {
                if (methodsWithSameName.Count > 1) {
                    foreach (MethodDescriptor methodDx in methodsWithSameName) {
                        methodDx.IsOverloaded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the class contains a method.
        /// </summary>
        /// <param name="info">Method info.</param>
        /// <returns>True if found, otherwise false.</returns>
        internal bool ContainsMethod(MethodBase info) {
            // Matches by name only, so any overload with that name counts as contained.
            return methods.ContainsKey(info.Name);
        }

        /// <summary>
        /// Checks whether the class contains a method.
        /// </summary>
        /// <param name="methodDx">Method descriptor.</param>
        /// <returns>True if found, otherwise false.</returns>
        internal bool ContainsMethod(MethodDescriptor methodDx) {
            return methods.ContainsKey(methodDx.Name);
        }

        //---------------------------------------------------
        // System.Object
        //---------------------------------------------------
        
        /// <override/>
        public override bool Equals(object obj) {
            // Equality delegates to the class name descriptor, so two descriptors with equal names
            // are equal even if they come from different module objects.
            if (obj == null || !(obj is ClassDescriptor)) {
                return false;
            }
            if (obj == this) {
                return true;
            }
            return ((ClassDescriptor)obj).classNameDx.Equals(classNameDx);
        }
        
        /// <override/>
        public override int GetHashCode() {
            return classNameDx.GetHashCode();
        }

        //---------------------------------------------------
        // Properties
        //---------------------------------------------------

        /// <summary>
        /// Gets method descriptors with the requested name.
        /// </summary>
        /// <param name="name">Method name.</param>
        /// <returns>Method descriptors.</returns>
        internal ArrayList GetMethodsList(string name) {
            // Returns null for an unknown name, not an empty list.
            return (ArrayList)methods[name];
        }

        /// <summary>
        /// Methods defined in this class.
        /// </summary>
        internal Hashtable Methods {
            get {
                return methods;
            }
        }

        internal bool IsInterface {
            get {
                return isInterface;
            }
        }

        /// <summary>
        /// Module that contains this class.
        /// </summary>
        internal ModuleDescriptor ModuleDx {
            get {
                return moduleDx;
            }
        }

        /// <summary>
        /// Class name.
        /// </summary>
        internal ClassNameDescriptor ClassNameDx {
            get {
                return classNameDx;
            }
        }
    }
}
