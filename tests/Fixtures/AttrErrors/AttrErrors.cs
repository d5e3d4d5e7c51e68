/*
 * A fixture whose declarations each break one attribute rule: the assembly lists a system
 * exception as checked, and each Decls method has one faulty Throws declaration or an undeclared,
 * unloadable, duplicate or derived type.
 */
using System;
using System.IO;
using Cyvora.CLRxLint.Attrs;

[assembly: CheckedExceptions(typeof(AttrErrors.AttrError), typeof(IOException))]

namespace AttrErrors
{
	public class AttrError : ApplicationException
	{
	}

	public class SubError : AttrError
	{
	}

	public class OtherError : ApplicationException
	{
	}

	public class Decls
	{
		[Throws(typeof(OtherError))]
		public void Undeclared() {}

		[Throws(typeof(IOException))]
		public void SystemType() {}

		[Throws("AttrErrors.MissingError")]
		public void Unloadable() {}

		[Throws(typeof(AttrError), typeof(AttrError))]
		public void Twice() { throw new AttrError(); }

		[Throws(typeof(AttrError), typeof(SubError))]
		public void Derived() { throw new SubError(); }
	}
}
