using System.Text.RegularExpressions;

namespace Cyvora.CLRxLint.RegexGen
{
	/// <summary>
	/// Number spellings of ILAsm text; MsilLexer accepts a token that one of them matches whole.
	/// </summary>
	internal class RegexInt1 : Regex
	{
		// signed decimal: -12
		internal RegexInt1() : base(@"^-?[0-9]+$") {}
	}

	internal class RegexInt2 : Regex
	{
		// hexadecimal: 0x1F
		internal RegexInt2() : base(@"^-?0[xX][0-9a-fA-F]+$") {}
	}

	internal class RegexInt3 : Regex
	{
		// with an unsigned or long suffix: 12U, 0x1FL
		internal RegexInt3() : base(@"^-?(0[xX][0-9a-fA-F]+|[0-9]+)[uU]?[lL]{0,2}$") {}
	}

	internal class RegexFloat1 : Regex
	{
		// with a '.': 1.5, -1., .5
		internal RegexFloat1() : base(@"^[-+]?([0-9]+\.[0-9]*|\.[0-9]+)$") {}
	}

	internal class RegexFloat2 : Regex
	{
		// with an exponent: 1e10
		internal RegexFloat2() : base(@"^[-+]?[0-9]+[eE][-+]?[0-9]+$") {}
	}

	internal class RegexFloat3 : Regex
	{
		// with a '.' and an exponent: 1.5e-005
		internal RegexFloat3() : base(@"^[-+]?([0-9]+\.[0-9]*|\.[0-9]+)[eE][-+]?[0-9]+$") {}
	}
}
