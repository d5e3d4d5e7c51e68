using System;
using System.IO;
using Cyvora.CLRxLint.Attrs;

[assembly: CheckedExceptions(typeof(Cyvora.CLRxLint.CLRxLintError))]

namespace Cyvora.CLRxLint
{
	// ****************
	// CLRxLintError
	// ****************

	// Purpose: Bugs that CLRxLint bears no relevance to, but are fatal
	// Consequence: Program terminated
	class CLRxLintError : ApplicationException
	{
		private AsmDescriptor asmDx;  // the assembly currently being processed when error occurred

		/// <summary>
		/// Throws CLRxLintError carrying msg whenever condition is false.
		/// </summary>
		[ThrowsAttribute("Cyvora.CLRxLint.CLRxLintError")]
		internal static void		Ensure(bool condition, string msg) 
										{ if (!condition) throw new CLRxLintError(msg); }

		internal CLRxLintError(string msg)						: base(msg) {}
		internal CLRxLintError(string msg, Exception inner)	: base(msg, inner) {}

		internal AsmDescriptor AsmDx
			{ get { return asmDx; } set { asmDx = value; } }
		/// <summary>
		/// Falls back to "&lt;unknown&gt;" when no assembly was attached to the error.
		/// </summary>
		internal string AsmDisplayName
			{ get { return asmDx != null ? asmDx.DisplayName : "<unknown>"; } }
	}

	// ****************
	// AnalysesError
	// ****************

	// Purpose: Analysis or Check cannot be completed
	// Consequence: Analysis or Check terminated
	class AnalysesError : CLRxLintError
	{
		/// <summary>
		/// Analysis errors always record the assembly being checked, so AsmDisplayName can name it.
		/// </summary>
		internal AnalysesError(string msg, AsmDescriptor asmDx) 
			: base(msg) { this.AsmDx = asmDx; }
		internal AnalysesError(string msg, AsmDescriptor asmDx, Exception inner) 
			: base(msg, inner) { this.AsmDx = asmDx; }
      	}

	// ****************
	// ArgsError
	// ****************

	// Purpose: Problem in command line arguments to CLRxLint
	// Consequence: Program terminated (with unknown number of analyses/checks not done)
	class ArgsError : CLRxLintError
	{
		internal ArgsError(string msg)							: base(msg) {}
		internal ArgsError(string msg, Exception inner)	: base(msg, inner) {}
	}

	// ****************
	// Assertion
	// ****************

	// Purpose: Problem with CLRxLint implementation
	// Consequence: Program terminated (unknown number of analyses/checks not done)
	class Assertion : ApplicationException
	{
		internal static void PreCondition(bool condition)
										{ Ensure(condition, "*** PRE-CONDITION ASSERTION ***"); }
		internal static void PreCondition(bool condition, string msg)
										{ Ensure(condition, msg); }
		internal static void PostCondition(bool condition)
										{ Ensure(condition, "*** POST-CONDITION ASSERTION ***"); }
		internal static void PostCondition(bool condition, string msg)
										{ Ensure(condition, msg); }
		internal static void Invariant(bool invariant)
										{ Ensure(invariant, "*** INVARIANT ASSERTION ***"); }
		internal static void Invariant(bool invariant, string msg)
										{ Ensure(invariant, msg); }

		private static void		Ensure(bool condition, string msg) 
										{ if (!condition) throw new Assertion(msg); }

		internal Assertion(string msg)						: base(msg) {}
		internal Assertion(string msg, Exception inner)	: base(msg, inner) {}
	}

	// ****************
	// LexerError
	// ****************

	// Purpose: Lexer encountered a problem it cannot handle (callers are parser components)
	// Consequence: Program terminated (unknown number of analyses/checks not done)
	class LexerError : CLRxLintError
	{
		internal LexerError(string msg)						: base(msg) {}
		internal LexerError(string msg, Exception inner)	: base(msg, inner) {}
	}

	// ********************
	// RecoverableParserError
	// ********************

	// Purpose: Internal parser error
	// Consequence: Parser attempts recovery, may terminate analysis
    	class RecoverableParserError : CLRxLintError 
	{
		internal RecoverableParserError(string msg)						: base(msg) {}
		internal RecoverableParserError(string msg, Exception inner)	: base(msg, inner) {}
	}

	// ********************
	// BufferedReader
	// ********************

	// Purpose: File input
	// Consequence: n/a
	class BufferedReader
	{
		private const	int		EOF = -1, BUF_INCR = 1024;
		private System.IO.StreamReader	impl;
		private char[]		buf = new char[BUF_INCR * 8];
		/// <summary>
		/// last starts at EOF (-1) with curr at 0, so curr &gt; last holds and the first Read or
		/// Peek fills the buffer.
		/// </summary>
		private int		curr = 0, last = EOF;

		internal BufferedReader(System.IO.StreamReader impl)
										{ this.impl = impl; }
		/// <summary>
		/// Refills only after every buffered char is consumed, and always writes from index 0. At
		/// end of stream ReadBlock returns 0, so last becomes -1 and Read keeps returning EOF.
		/// </summary>
		private void			Ensure()
										{ if (curr > last) last = impl.ReadBlock(buf, curr = 0, buf.Length) - 1; }

		internal int			Read()
										{ Ensure(); return (curr <= last) ? buf[curr++] : EOF; }
		internal void			Skip()
										{ Read(); }
		internal void			PutBack(string str)
										{
											// There is room for pushed-back text only in the slots
											// before curr. If it doesn't fit, the buffer grows by
											// at least BUF_INCR and the unread chars shift right
											// by the same amount. For example, curr=3 and a
											// 10-char string grow the buffer by max(1024, 7)=1024,
											// giving curr=1027 and then 1017 after the copy.
											if (str.Length > curr)
											{	int BUF_INCR2 = Math.Max(BUF_INCR, str.Length - curr);
												char[] t = new char[buf.Length + BUF_INCR2];
												Array.Copy(buf, curr, t, curr + BUF_INCR2, last - curr + 1);
												buf = t; last += BUF_INCR2; curr += BUF_INCR2; }
											// The pushed-back text lands just before the unread
											// chars, so it is read again first and in its original
											// order.
											curr -= str.Length;
											Array.Copy(str.ToCharArray(), 0, buf, curr, str.Length);
										}
		internal void			PutBack(int c)
										{
											// Pushing back EOF is ignored, so the result of a Read
											// at end of input can be returned unchecked.
											if (c != EOF)
											{	if (curr == 0)
												{	char[] t = new char[buf.Length + BUF_INCR];
													// Since curr is 0 here, the whole filled region
													// 0..last is unread and is moved up by BUF_INCR to
													// open space at the front.
													Array.Copy(buf, 0, t, BUF_INCR, last + 1);
													buf = t; last += BUF_INCR; curr += BUF_INCR; }
												buf[--curr] = (char)c; }
										}
		internal int			Peek()
										{ Ensure(); return (curr <= last) ? buf[curr] : EOF; }
		internal void			Close()
										{ impl.Close(); }
	}

	// ****************
	// LexToken
	// ****************

	// Purpose: Data structure to be used in lexer/parser interface
	// Consequence: n/a
	class LexToken
	{
		private TokIds		tokId;	// token id
		private string		sval = null;	// Unicode string, if any
		private string		origSval = null;	// Unicode string as in input (IGNORECASE case), if any
		/// <summary>
		/// Int32.MinValue means the token carries no char value; only the int constructor sets it.
		/// </summary>
		private int		cval = Int32.MinValue;

		internal LexToken(TokIds tokId, string sval)
			{ this.tokId = tokId; this.origSval = this.sval = sval; }
		internal LexToken(TokIds tokId, string sval, string origSval)
			{ this.tokId = tokId; this.sval = sval; this.origSval = origSval; }
		/// <summary>
		/// Single-char tokens use the char code itself as the TokIds value, so that range must stay
		/// at 0..255.
		/// </summary>
		internal LexToken(int cval)
			{ Assertion.PreCondition(cval >=0 && cval <= 255);
                    	  this.cval = cval; this.tokId = (TokIds)cval; }

		internal string		Sval
			{ get { return sval; } }
		internal string		OrigSval
			{ get { return origSval; } }
		internal int		Cval
			{ get { return cval; } }
		internal TokIds		TokId
			{ get { return tokId; } }
	}
}
