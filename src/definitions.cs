/*
 * Describes MSIL types as descriptors that can be matched against runtime reflection types, caches
 * loaded assembly descriptors, and logs and counts lint errors and warnings. A TypeDescriptor is
 * either a simple type (a primitive, object, string, typedref or a named class or value type) or a
 * wrapper around another descriptor, such as a pointer, array, reference, pinned or modifier type.
 * Wrappers delegate their name, class and assembly to the wrapped descriptor. AsmCache holds
 * assembly descriptors in process-wide static tables keyed by full name and by display name, and
 * every lookup tries the full name first. ProcessingResult writes each message through Logger and
 * counts it as an error or a warning.
 */
using System;
using System.Collections;
using Cyvora.CLRxLint.Attrs;

namespace Cyvora.CLRxLint
{
	internal class TypeDescriptor : CLRxLintDescriptor
	{
		/// <summary>
		/// The MSIL kind of this descriptor; the constructor that ran limits which kinds are
		/// allowed, and that kind decides which of the other fields are set.
		/// </summary>
		private TypeIds id;
		/// <summary>
		/// The simple assembly name that CompareType checks against; wrappers copy it from the
		/// wrapped descriptor.
		/// </summary>
		private string asmName;
		private ClassNameDescriptor classNameDx = null;
		/// <summary>
		/// Array rank; -1 means it was never set, and it then prints the same as rank 1.
		/// </summary>
		private int dims = -1;
		private TypeDescriptor baseTypeDx = null;
		private ClassNameDescriptor unresolvedClassNameDx = null;
		/// <summary>
		/// Cache for TypeStr; null means it has not been computed yet.
		/// </summary>
		private string typeStr = null;

		/// <summary>
		/// Builds a built-in type, which is always placed in mscorlib.
		/// </summary>
		internal TypeDescriptor(TypeIds id)
		{
			Assertion.PreCondition(
				id == TypeIds.STRING || id == TypeIds.OBJECT || id == TypeIds.TYPEDREF ||
				id == TypeIds.VOID || id == TypeIds.INT8 || id == TypeIds.INT32 ||
				id == TypeIds.FLOAT32 || id == TypeIds.UINT8 || id == TypeIds.UINT32 ||
				id == TypeIds.NINT || id == TypeIds.NFLOAT || id == TypeIds.CHAR ||
				id == TypeIds.BOOL || id == TypeIds.INT16 || id == TypeIds.INT64 ||
				id == TypeIds.FLOAT64 || id == TypeIds.UINT16 || id == TypeIds.UINT64 ||
				id == TypeIds.NUINT
				);
			
			this.id = id;
			asmName = "mscorlib";
		}

		/// <summary>
		/// Builds a named class or value type; the name descriptor must carry a qualified assembly
		/// name, which becomes asmName.
		/// </summary>
		internal TypeDescriptor(TypeIds id, ClassNameDescriptor classNameDx)
		{
			Assertion.PreCondition(id == TypeIds.CLASS || id == TypeIds.VALUETYPE || id == TypeIds.VALUE_CLASS);

			this.id = id;
			this.classNameDx = classNameDx;

			Assertion.Invariant(classNameDx.QualifAsmName != null);
			asmName = classNameDx.QualifAsmName;
		}

		/// <summary>
		/// Builds a wrapper type; the wrapped descriptor must already be built, because its
		/// assembly name is copied here.
		/// </summary>
		internal TypeDescriptor(TypeIds id, TypeDescriptor baseTypeDx)
		{
			Assertion.PreCondition(
				id == TypeIds.POINTER || id == TypeIds.ARRAY ||
				id == TypeIds.REFERENCE || id == TypeIds.PINNED ||
				id == TypeIds.MODOPT || id == TypeIds.MODREQ
				);
			
			this.id = id;
			this.baseTypeDx = baseTypeDx;

			asmName = baseTypeDx.asmName;
		}

		internal int Dims
		{
			get { return dims; }
			set { dims = value; }
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		internal string TypeStr
		{
			get
			{
				if (typeStr == null)
				{
					typeStr = GetTypeStr();
				}
				return typeStr;
			}
		}

		/// <summary>
		/// Class name with all wrappers removed, computed on the first read and reused afterwards.
		/// </summary>
		internal ClassNameDescriptor UnresolvedClassNameDx
		{
			get
			{
				if (unresolvedClassNameDx == null)
				{
					unresolvedClassNameDx = GetUnresolvedClassNameDx();
				}
				return unresolvedClassNameDx;
			}
		}

		/// <summary>
		/// True for every kind that does not wrap another descriptor.
		/// </summary>
		internal bool IsSimpleType
		{
			get { return id != TypeIds.POINTER && id != TypeIds.ARRAY && id != TypeIds.REFERENCE && id != TypeIds.PINNED && id != TypeIds.MODOPT && id != TypeIds.MODREQ; }
		}

		internal TypeIds Id
		{
			get { return id; }
		}

		/// <summary>
		/// Wrapper kinds recurse down to the innermost descriptor, so a pointer to an array of
		/// int32 ends up as System.Int32. Built-in kinds get a new mscorlib name descriptor, and
		/// named classes return their own descriptor.
		/// </summary>
		private ClassNameDescriptor GetUnresolvedClassNameDx()
		{
			string className = null;
			switch (id)
			{
				case TypeIds.POINTER:
				case TypeIds.ARRAY:
				case TypeIds.REFERENCE:
				case TypeIds.PINNED:
				case TypeIds.MODREQ:
				case TypeIds.MODOPT:
					return baseTypeDx.GetUnresolvedClassNameDx();
				case TypeIds.INT8:
					className = "System.SByte";
					break;
				case TypeIds.INT16:
					className = "System.Int16";
					break;
				case TypeIds.INT32:
					className = "System.Int32";
					break;
				case TypeIds.INT64:
					className = "System.Int64";
					break;
				case TypeIds.UINT8:
					className = "System.Byte";
					break;
				case TypeIds.UINT16:
					className = "System.UInt16";
					break;
				case TypeIds.UINT32:
					className = "System.UInt32";
					break;
				case TypeIds.UINT64:
					className = "System.UInt64";
					break;
				case TypeIds.FLOAT32:
					className = "System.Single";
					break;
				case TypeIds.FLOAT64:
					className = "System.Double";
					break;
				case TypeIds.VOID:
					className = "System.Void";
					break;
				case TypeIds.BOOL:
					className = "System.Boolean";
					break;
				case TypeIds.CHAR:
					className = "System.Char";
					break;
				case TypeIds.NFLOAT:
					className = "System.Single";
					break;
				case TypeIds.NUINT:
					className = "System.UIntPtr";
					break;
				case TypeIds.NINT:
					className = "System.IntPtr";
					break;
				case TypeIds.OBJECT:
					className = "System.Object";
					break;
				case TypeIds.STRING:
					className = "System.String";
					break;
				case TypeIds.TYPEDREF:
					className = "System.TypedReference";
					break;
				case TypeIds.CLASS:
				case TypeIds.VALUETYPE:
				case TypeIds.VALUE_CLASS:
					Assertion.PreCondition(classNameDx != null);
					return classNameDx;
				default:
					throw new Assertion("Invalid MSIL type: " + id);
			}
			return new ClassNameDescriptor("mscorlib", null, className);
		}

		/// <summary>
		/// Produces names in the format of System.Type.FullName, so that CompareType can compare
		/// them directly. Pointers add '*' and references add '&amp;'. Pinned and modifier wrappers
		/// add nothing, so they print the same as the type they wrap.
		/// </summary>
		private string GetTypeStr()
		{
			switch (id)
			{
				case TypeIds.ARRAY:
					Assertion.PreCondition(baseTypeDx != null);
					// The capacity is only a size hint: the base name plus room for brackets and a
					// few commas.
					System.Text.StringBuilder ar = new System.Text.StringBuilder(baseTypeDx.GetTypeStr().Length + 5);
					ar.Append(baseTypeDx.TypeStr);
					ar.Append('[');
					// Adds one comma for each rank above 1. For example, dims 3 gives
					// "System.Int32[,,]", while dims 1 or -1 gives "System.Int32[]".
					for (int i = dims; i > 1; i--)
					{
						ar.Append(',');
					}
					ar.Append(']');
					return ar.ToString();
				case TypeIds.POINTER:
					return baseTypeDx.GetTypeStr() + '*';
				case TypeIds.REFERENCE:
					return baseTypeDx.GetTypeStr() + '&';
				case TypeIds.PINNED:
				case TypeIds.MODREQ:
				case TypeIds.MODOPT:
					return baseTypeDx.GetTypeStr();
				case TypeIds.INT8:
					return "System.SByte";
				case TypeIds.INT16:
					return "System.Int16";
				case TypeIds.INT32:
					return "System.Int32";
				case TypeIds.INT64:
					return "System.Int64";
				case TypeIds.UINT8:
					return "System.Byte";
				case TypeIds.UINT16:
					return "System.UInt16";
				case TypeIds.UINT32:
					return "System.UInt32";
				case TypeIds.UINT64:
					return "System.UInt64";
				case TypeIds.FLOAT32:
					return "System.Single";
				case TypeIds.FLOAT64:
					return "System.Double";
				case TypeIds.VOID:
					return "System.Void";
				case TypeIds.BOOL:
					return "System.Boolean";
				case TypeIds.CHAR:
					return "System.Char";
				case TypeIds.NFLOAT:
					return "System.Single";
				case TypeIds.NUINT:
					return "System.UIntPtr";
				case TypeIds.NINT:
					return "System.IntPtr";
				case TypeIds.CLASS:
				case TypeIds.VALUETYPE:
				case TypeIds.VALUE_CLASS:
					Assertion.PreCondition(classNameDx != null);
					return classNameDx.ClassName;
				case TypeIds.OBJECT:
					return "System.Object";
				case TypeIds.STRING:
					return "System.String";
				case TypeIds.TYPEDREF:
					return "System.TypedReference";
				default:
					throw new Assertion("Invalid MSIL type: " + id);
			}
		}

		/// <summary>
		/// Most kinds match on assembly name and full name alone. Pinned and modifier descriptors
		/// therefore match the runtime type they wrap.
		/// </summary>
		internal bool IsEqualType(System.Type type)
		{
			switch (id)
			{
				case TypeIds.CLASS:
				case TypeIds.STRING:
				case TypeIds.OBJECT:
				case TypeIds.VALUETYPE:
				case TypeIds.TYPEDREF:
				case TypeIds.VOID:
				case TypeIds.INT8:
				case TypeIds.INT32:
				case TypeIds.FLOAT32:
				case TypeIds.UINT8:
				case TypeIds.UINT32:
				case TypeIds.NINT:
				case TypeIds.NFLOAT:
				case TypeIds.CHAR:
				case TypeIds.BOOL:
				case TypeIds.INT16:
				case TypeIds.INT64:
				case TypeIds.FLOAT64:
				case TypeIds.UINT16:
				case TypeIds.UINT64:
				case TypeIds.NUINT:
				case TypeIds.VALUE_CLASS:
				case TypeIds.REFERENCE:
				case TypeIds.PINNED:
				case TypeIds.MODREQ:
				case TypeIds.MODOPT:
					return CompareType(type);
				case TypeIds.POINTER:
					// Pointers and arrays must also carry the matching runtime flag, on top of the
					// name check.
					return type.IsPointer && CompareType(type);
				case TypeIds.ARRAY:
					return type.IsArray && CompareType(type);
				default:
					throw new Assertion("Invalid MSIL type: " + id);
			}
		}

		/// <summary>
		/// Both comparisons are exact, ordinal string checks: the runtime assembly's simple name
		/// against asmName, and Type.FullName against TypeStr.
		/// </summary>
		private bool CompareType(System.Type type)
		{
			return type.Assembly.GetName().Name.Equals(asmName) && type.FullName.Equals(TypeStr);
		}
	}

	internal class AsmCache
	{
		/// <summary>
		/// Both tables are static, so a single cache is shared by all callers for the whole
		/// process.
		/// </summary>
		static Hashtable fullNameAsms = new Hashtable();
		static Hashtable displayNameAsms = new Hashtable();
		
		/// <summary>
		/// A duplicate full name fails the precondition. A duplicate display name is not checked:
		/// the later assembly simply replaces the earlier one in the display-name table.
		/// </summary>
		internal static void Add(AsmDescriptor asm)
		{
			Assertion.PreCondition(fullNameAsms[asm.FullName] == null);

			fullNameAsms[asm.FullName] = asm;
			displayNameAsms[asm.DisplayName] = asm;
		}

		internal static bool ContainsAsm(String name)
		{
			return fullNameAsms.ContainsKey(name) || displayNameAsms.ContainsKey(name);
		}

		/// <summary>
		/// Returns the first module, in the order given by asm.Modules, that contains the class.
		/// Returns null if the assembly is unknown or if no module contains the class.
		/// </summary>
		internal static ModuleDescriptor FindModule(String asmName, String className)
		{
			AsmDescriptor asm = (AsmDescriptor) fullNameAsms[asmName];
			if (asm == null)
			{
				asm = (AsmDescriptor) displayNameAsms[asmName];
			}
			if (asm != null)
			{
				foreach (ModuleDescriptor module in asm.Modules)
				{
					if (module.ContainsClass(className))
					{
						return module;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Looks up by full name first and falls back to the display name; returns null when
		/// neither matches.
		/// </summary>
		internal static AsmDescriptor Get(String name)
		{
			AsmDescriptor asm = (AsmDescriptor) fullNameAsms[name];
			if (asm == null)
			{
				asm = (AsmDescriptor) displayNameAsms[name];
			}

			return asm;
		}
		
		/// <summary>
		/// Taken from the full-name table, so an assembly whose display name was overwritten is
		/// still listed here.
		/// </summary>
		internal static ICollection Asms
		{
			get { return fullNameAsms.Values; }
		}

		internal static int Count
		{
			get { return fullNameAsms.Count; }
		}
	}

	internal class ProcessingResult
	{
		internal const byte ERROR = 0x00;
		internal const byte WARNING = 0x01;
		private int errors = 0;
		private int warnings = 0;

		internal int Errors { get { return errors; } }
		internal int Warnings { get { return warnings; } }

		/// <summary>
		/// The exception argument is not used; the message is logged without it.
		/// </summary>
		public void Add(byte type, String source, String msg, Exception e)
		{
			Add(type, source, msg);
		}

		/// <summary>
		/// Adds the file, line and column when the source info is defined; a column of -1 leaves
		/// out the column. For example, "a.il(12,5): ERROR: src =&gt; msg" or "a.il(12): WARNING:
		/// msg".
		/// </summary>
		public void Add(byte type, string source, string msg, SourceInfoDescriptor srcInfoDx)
		{
			// Any value other than ERROR is labelled and counted as a warning.
			String typeStr = type == ERROR ? "ERROR" : "WARNING";
			
			if (source != null)
			{
				if (srcInfoDx != null && srcInfoDx.IsDefined)
				{
					if (srcInfoDx.Col != - 1)
					{
						Logger.Println(String.Format("{2}({3},{4}): {0}: {1} => {5}", 
							typeStr, source, 
							srcInfoDx.FileName, srcInfoDx.Line, srcInfoDx.Col, msg));
					}
					else
					{
						Logger.Println(String.Format("{2}({3}): {0}: {1} => {4}", 
							typeStr, source, 
							srcInfoDx.FileName, srcInfoDx.Line, msg));
					}
				}
				else
				{
					Logger.Println(String.Format("{0}: {1} => {2}", typeStr, source, msg));
				}
			}
			else
			{
				if (srcInfoDx != null && srcInfoDx.IsDefined)
				{
					if (srcInfoDx.Col != - 1)
					{
						Logger.Println(String.Format("{1}({2},{3}): {0}: {4}", 
							typeStr, 
							srcInfoDx.FileName, srcInfoDx.Line, srcInfoDx.Col, msg));
					}
					else
					{
						Logger.Println(String.Format("{1}({2}): {0}: {3}",
							typeStr,
							srcInfoDx.FileName, srcInfoDx.Line, msg));
					}
				}
				else
				{
					Logger.Println(String.Format("{0}: {1}", typeStr, msg));
				}
			}

			// Every call adds exactly one to a counter, whether or not location information was
			// available.
			if (type == ERROR)
			{
				errors ++;
			}
			else
			{
				warnings ++;
			}
		}
		
		/// <summary>
		/// Same labelling and counting as the overload above, but never includes a file location.
		/// </summary>
		public void Add(byte type, String source, String msg)
		{
			String typeStr = type == ERROR ? "ERROR" : "WARNING";
			
			if (source != null)
			{
				Logger.Println(String.Format("{0}: {1} => {2}", typeStr, source, msg));
			}
			else
			{
				Logger.Println(String.Format("{0}: {1}", typeStr, msg));
			}
			
			if (type == ERROR)
			{
				errors ++;
			}
			else
			{
				warnings ++;
			}
		}
	}
}
