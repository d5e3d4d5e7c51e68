using System;
using System.Reflection;

namespace Cyvora.CLRxLint.Attrs
{
	/// <summary>
	/// Exception types given either as Type objects or as type names; names are resolved by LoadTypes.
	/// </summary>
	public abstract class TypesAttribute : Attribute
	{
		private string[] typeNames;
		private Type[] types;

		protected TypesAttribute(string[] typeNames)
		{
			this.typeNames = typeNames;
			this.types = new Type[typeNames.Length];
		}

		protected TypesAttribute(Type[] types)
		{
			this.types = types;
		}

		public int Count
		{
			get { return types.Length; }
		}

		public Type this[int index]
		{
			get { return types[index]; }
		}

		/// <summary>
		/// Resolves the type names in the given assembly first, then with Type.GetType.
		/// </summary>
		public void LoadTypes(Assembly asm)
		{
			if (typeNames == null)
				return;
			for (int i = 0; i < typeNames.Length; i++)
			{
				Type type = asm.GetType(typeNames[i]);
				if (type == null)
					type = Type.GetType(typeNames[i]);
				if (type == null)
					throw new CLRxLintTypeLoadError(String.Format("Cannot load type '{0}'.", typeNames[i]));
				types[i] = type;
			}
		}
	}

	/// <summary>
	/// Declares the checked exceptions that a method, constructor or property may throw.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property, AllowMultiple = true)]
	public class ThrowsAttribute : TypesAttribute
	{
		public ThrowsAttribute(params string[] typeNames) : base(typeNames) {}
		public ThrowsAttribute(params Type[] types) : base(types) {}
	}

	/// <summary>
	/// Declares the checked exception types of an assembly.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class CheckedExceptionsAttribute : TypesAttribute
	{
		public CheckedExceptionsAttribute(params string[] typeNames) : base(typeNames) {}
		public CheckedExceptionsAttribute(params Type[] types) : base(types) {}
	}

	/// <summary>
	/// Thrown by LoadTypes when a type name cannot be resolved.
	/// </summary>
	public class CLRxLintTypeLoadError : ApplicationException
	{
		public CLRxLintTypeLoadError(string msg) : base(msg) {}
	}

	/// <summary>
	/// The default checked exception, used when an assembly declares none.
	/// </summary>
	public class CheckedException : ApplicationException
	{
	}
}
