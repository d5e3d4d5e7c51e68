/*
 * A fixture with one checked exception and one method per call-graph rule: an unhandled call,
 * throw and rethrow; a caught call and a declared call; a declared exception that is never thrown;
 * a catch of an exception never thrown; and a mutual recursion.
 */
using System;
using Cyvora.CLRxLint.Attrs;

[assembly: CheckedExceptions(typeof(Rules.RuleError))]

namespace Rules
{
	public class RuleError : ApplicationException
	{
	}

	public class Calls
	{
		[Throws(typeof(RuleError))]
		public void Thrower() { throw new RuleError(); }

		public void Noop() {}

		public void CallsUnhandled() { Thrower(); }

		public void CallsCaught() { try { Thrower(); } catch (RuleError) {} }

		[Throws(typeof(RuleError))]
		public void CallsDeclared() { Thrower(); }

		public void ThrowsUnhandled() { throw new RuleError(); }

		public void RethrowsUnhandled() { try { Thrower(); } catch (RuleError) { throw; } }

		[Throws(typeof(RuleError))]
		public void NeverThrows() { Noop(); }

		public void CatchesNeverThrown() { try { Noop(); } catch (RuleError) {} }

		// CycleA and CycleB call each other; CycleB is analysed a second time in the revisit pass.
		[Throws(typeof(RuleError))]
		public void CycleA(int n) { if (n > 0) CycleB(n - 1); else Thrower(); }

		/// <summary>
		/// CycleB has no Throws, so its call to the declaring CycleA is the cycle's one reported
		/// error.
		/// </summary>
		public void CycleB(int n) { CycleA(n); }
	}
}
