using System;
using Cyvora.CLRxLint.Attrs;

[assembly: CheckedExceptions(typeof(Warnings.WarnError), typeof(Warnings.SubWarnError), typeof(Warnings.UnusedError))]

namespace Warnings
{
	public class WarnError : ApplicationException
	{
	}

	public class SubWarnError : WarnError
	{
	}

	public class UnusedError : ApplicationException
	{
	}

	public class Sender
	{
		[Throws(typeof(SubWarnError))]
		public void Send() { throw new SubWarnError(); }

		// Overloads that differ only in the return type: reflection cannot tell them apart.
		public static implicit operator int(Sender s) { return 0; }
		public static implicit operator long(Sender s) { return 0; }
	}
}
