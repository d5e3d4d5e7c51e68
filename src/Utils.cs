/*
 * Static helpers for the analysis: ASCII case-insensitive string comparison, type lookup and
 * assignability, and text descriptions of methods and their implementation flags. LoadType
 * searches the given assembly before falling back to Type.GetType, and turns a missing type or a
 * load failure into CLRxLintError. The two GetMethodDesc overloads build the "Class::Method(args)"
 * form, one from reflection data and one from a SignatureDescriptor.
 */
using System;
using System.Reflection;
using System.Text;
using Cyvora.CLRxLint.Attrs;

namespace Cyvora.CLRxLint
{
    internal class Utils
    {
        /// <summary>
        /// Equals 32, the distance between an ASCII upper-case letter and its lower-case form.
        /// </summary>
        const int CASE_DIFF = 'a' - 'A';

        internal static bool EqualsIgnoreCase(String s1, String s2)
        {
            // Equal references, including two nulls, are equal at once; after that, a single null
            // or a length mismatch is unequal.
            if (s1 == s2)
            {
                return true;
            }

            if(s1 == null || s2 == null || s1.Length != s2.Length)
            {
                return false;
            }

            int len = s1.Length;
            for(int i=0 ; i < len ; i++)
            {
                char ch1 = s1[i];
                char ch2 = s2[i];
                if(ch1 != ch2)
                {
                    // 'A' matches 'a' because 'A' + 32 == 'a', while 'A' against 'B' fails at
                    // once.
                    if(ch1 >= 'A' && ch1 <= 'Z')
                    {
                        if(ch1 + CASE_DIFF != ch2)
                        {
                            return false;
                        }
                        continue;
                    }

                    // Mismatched characters that are not ASCII letters fall through both checks
                    // and give false.
                    if(ch1 >= 'a' && ch1 <= 'z')
                    {
                        if(ch1 - CASE_DIFF != ch2)
                        {
                            return false;
                        }
                        continue;
                    }
                    return false;
                }
            }
            return true;
        }

        internal static bool IsAssignable(Type leftType, Type rightType)
        {
            // True when a rightType value can be stored in a leftType variable: (Exception,
            // IOException) gives true and the reverse order gives false.
            return leftType.Equals(rightType) || leftType.IsAssignableFrom(rightType);
        }

        [Throws("Cyvora.CLRxLint.CLRxLintError")]
        internal static Type LoadType(Assembly asm, String typeName)
        {
            Type type = null;
            try
            {
                // asm may be null, in which case only Type.GetType is tried. Otherwise the
                // assembly is searched first, case-sensitively and without throwing when the name
                // is absent.
                if(asm != null)
                {
                    type = asm.GetType(typeName, false, false);
                }

                if(type == null)
                {
                    // Type.GetType with a plain name searches the calling assembly and mscorlib,
                    // so a type from any other assembly needs an assembly-qualified name here.
                    type = System.Type.GetType(typeName, false, false);
                }

                // An absent type ends here as CLRxLintError; the catches below turn loader,
                // security and invocation failures into CLRxLintError too, passing the original
                // exception along.
                if(type == null)
                {
                    throw new CLRxLintError("Cannot find type: " + typeName);
                }

                return type;
            }
            catch(System.Reflection.ReflectionTypeLoadException e)
            {
                throw new CLRxLintError("Failed to load type: " + typeName, e);
            }
            catch(System.Security.SecurityException e)
            {
                throw new CLRxLintError("Insufficient security to load: " + typeName, e);
            }
            catch(System.Reflection.TargetInvocationException e)
            {
                throw new CLRxLintError("Failed to instantiate type: " + typeName, e);
            }
        }

        /// <summary>
        /// Lists by name each table flag whose bits are all set in attrs, comma-separated in table
        /// order.
        /// </summary>
        internal static String GetStrImplAttrs(MethodImplAttributes attrs)
        {
            // IL and Managed are 0, so they pass the test for any attrs and every result includes
            // them. A multi-bit entry such as CodeTypeMask (3) matches only when both its bits are
            // set.
            MethodImplAttributes[] attrsData =
            { 
                 MethodImplAttributes.CodeTypeMask
                ,MethodImplAttributes.ForwardRef
                ,MethodImplAttributes.IL
                ,MethodImplAttributes.InternalCall
                ,MethodImplAttributes.Managed
                ,MethodImplAttributes.ManagedMask
                ,MethodImplAttributes.MaxMethodImplVal
                ,MethodImplAttributes.Native
                ,MethodImplAttributes.NoInlining
                ,MethodImplAttributes.OPTIL
                ,MethodImplAttributes.PreserveSig
                ,MethodImplAttributes.Runtime
                ,MethodImplAttributes.Synchronized
                ,MethodImplAttributes.Unmanaged
            };

            StringBuilder ret = new StringBuilder();
            bool first = true;
            foreach (MethodImplAttributes attr in attrsData)
            {
                if ((attrs & attr) == attr)
                {
                    if(!first)
                    {
                        ret.Append(", ");
                    }
                    else
                    {
                        first = false;
                    }
                    ret.Append(attr);
                }
            }
            return ret.ToString();
        }

        internal static String GetMethodDesc(MethodBase info)
        {
            StringBuilder buf = new StringBuilder();

            // Methods get the short name of their return type through a cast to MethodInfo, for
            // example "Int32 System.IO.Stream::Read(Byte[] buffer, Int32 offset, Int32 count)".
            // Constructors omit the return type and use the declaring type's short name, for
            // example "System.Text.StringBuilder::StringBuilder(Int32 capacity)".
            if (info.MemberType != System.Reflection.MemberTypes.Constructor)
            {
                buf.Append(((MethodInfo)info).ReturnType.Name);
                buf.Append(' ');
            }

            // A null declaring type leaves only "::" before the method name.
            if ((info.DeclaringType != null))
            {
                buf.Append(info.DeclaringType.FullName);
            }
            buf.Append("::");

            if (info.MemberType == System.Reflection.MemberTypes.Constructor)
            {
                buf.Append(info.DeclaringType.Name);
            }
            else
            {
                buf.Append(info.Name);
            }
            buf.Append('(');

            ParameterInfo[] list = info.GetParameters();
            for (int i = 0; i < list.Length; i++)
            {
                if(i > 0)
                {
                    buf.Append(", ");
                }
                ParameterInfo info2 = list[i];
                buf.Append(info2.ParameterType.Name);
                buf.Append(' ');
                buf.Append(info2.Name);
            }
            buf.Append(')');
            return buf.ToString();
        }

        /// <summary>
        /// Check <tt>true</tt> if <tt>m1</tt> and <tt>m2</tt> are different in terms or
        /// method name or arguments.
        /// </summary>
        /// <param name="m1">A checking method1</param>
        /// <param name="m2">A checking method2</param>
        /// <returns><tt>true</tt> if <tt>m1</tt> and <tt>m2</tt> are different in terms or
        /// method name or arguments.</returns>
        internal static bool IsDistinct(MethodBase m1, MethodBase m2)
        {
            // Parameters are compared by type name only (a generic parameter has no full name);
            // parameter names and return types are ignored.
            if (!m1.Name.Equals(m2.Name))
            {
                return true;
            }

            ParameterInfo[] params1 = m1.GetParameters();
            ParameterInfo[] params2 = m2.GetParameters();

            // Methods with the same name but different parameter counts, such as Write(String) and
            // Write(String, Object), are distinct.
            if(params1.Length != params2.Length)
            {
                return true;
            }

            for(int i=0 ; i < params1.Length ; i++)
            {
                if(!params1[i].ParameterType.ToString().Equals(params2[i].ParameterType.ToString()))
                {
                    return true;
                }
            }
            // Same name and the same parameter type strings in the same order mean not distinct,
            // even if the methods are declared in different types.
            return false;
        }

        /// <summary>
        /// Constructs partial method description from given arguments.
        /// </summary>
        internal static String GetMethodDesc(String className, String methodName, SignatureDescriptor sigDx)
        {
            // A null className makes the result start with "::", and a null sigDx gives "(...)",
            // so ("Foo", "Bar", null) yields "Foo::Bar(...)". Otherwise each argument shows its
            // TypeStr, followed by its Id when that is not null.
            StringBuilder ret = new StringBuilder();
            if (className != null)
            {
                ret.Append(className);
            }
            ret.Append("::");
            ret.Append(methodName);
            ret.Append('(');
            if (sigDx != null)
            {
                int size = sigDx.Count;
                for(int i=0 ; i < size ; i++)
                {
                    SigArgDescriptor arg = sigDx[i];
                    if (i > 0)
                    {
                        ret.Append(", ");
                    }
                    ret.Append(arg.TypeDx.TypeStr);
                    if(arg.Id != null)
                    {
                        ret.Append(' ');
                        ret.Append(arg.Id);
                    }
                }
            }
            else
            {
                ret.Append("...");
            }
            ret.Append(')');
            return ret.ToString();
        }
    }
}
