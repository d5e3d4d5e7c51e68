/*
 * Runs the checker as a child process against fixture assemblies and asserts on its exit code and
 * printed text. Run builds a quoted command line, points MONO_REGISTRY_PATH at the folder
 * RegistryPath finds, reads all standard output and then waits for exit. Count tallies the matches
 * of a substring. The exit codes the tests expect are 0 for a clean run, 1 when errors are
 * reported (or warnings under -w), and 255 for a bad command line. Some tests write files such as
 * list.txt into the shared base directory, where later runs can see them.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Cyvora.CLRxLint.Tests
{
	/// <summary>
	/// Each test runs clrxlint.exe under Mono as a child process, the way a user runs it, in the
	/// folder where the build put the program and the assemblies it checks.
	/// </summary>
	public class ClrxLintTests
	{
		/// <summary>
		/// The base directory serves as the child's working directory and as the start of
		/// RegistryPath's search, so relative arguments like ./Shop.dll resolve against the build
		/// output.
		/// </summary>
		private static readonly string dir = AppDomain.CurrentDomain.BaseDirectory;

		private static string RegistryPath()
		{
			// Walks upward until Parent returns null past the root; the nearest ancestor holding
			// stubs/registry wins over any higher one.
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				string path = Path.Combine(d.FullName, "stubs", "registry");
				if (Directory.Exists(path))
					return path;
			}
			// Reached when no ancestor has the folder, so every Run call fails here before any
			// child starts.
			throw new DirectoryNotFoundException("stubs/registry");
		}

		private static int Run(out string output, params string[] args)
		{
			// Quoting each argument keeps an empty one as a real empty argument, which the
			// "Invalid option: " case needs. For example, args {"-l", "./Shop.dll"} becomes:
			// clrxlint.exe "-l" "./Shop.dll".
			ProcessStartInfo info = new ProcessStartInfo("mono", "clrxlint.exe " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")));
			info.WorkingDirectory = dir;
			// Redirecting standard output requires UseShellExecute to be false; standard error is
			// not captured, so assertions see stdout only.
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.EnvironmentVariables["MONO_REGISTRY_PATH"] = RegistryPath();
			using (Process proc = Process.Start(info))
			{
				// Reading to the end before WaitForExit matters because waiting first can block
				// once the child fills the output pipe.
				output = proc.StandardOutput.ReadToEnd();
				proc.WaitForExit();
				return proc.ExitCode;
			}
		}

		private static int Count(string output, string text)
		{
			int n = 0;
			// Each search restarts one character past the last match, so overlapping matches
			// count: "aaa" searched for "aa" gives 2.
			for (int i = output.IndexOf(text); i >= 0; i = output.IndexOf(text, i + 1))
				n++;
			return n;
		}

		[Fact]
		public void HelpPrintsLogoAndUsage()
		{
			string output;
			Assert.Equal(0, Run(out output, "-?"));
			Assert.Contains("Microsoft(R) .NET SDK, ver. 10.0.15 installed.", output);
			Assert.Contains("clrxlint [options] <list>", output);

			// With -l the banner text is absent, but the usage text still appears.
			Assert.Equal(0, Run(out output, "-l", "-?"));
			Assert.DoesNotContain("CLR xLint 1.0 beta", output);
			Assert.Contains("clrxlint [options] <list>", output);
		}

		/// <summary>
		/// The first InlineData value is the expected message and the rest bind to params args; the
		/// first row passes none, so the tool sees no arguments at all.
		/// </summary>
		[Theory]
		[InlineData("Too few arguments.")]
		[InlineData("Invalid option: -q", "-q")]
		[InlineData("Invalid option: -x", "./Shop.dll", "-x")]
		[InlineData("Assembly is already declared to be skipped: Shop", "-x", "Shop", "-x", "Shop", "./Shop.dll")]
		[InlineData("Invalid option: ", "")]
		[InlineData("Can't read argument file: missing.txt", "@missing.txt")]
		[InlineData("There are no assemblies to process.", "-l", "-s")]
		public void BadCommandLinePrintsErrorAndUsage(string error, params string[] args)
		{
			string output;
			Assert.Equal(255, Run(out output, args));
			// Appending NewLine makes the message end the line, so "Invalid option: " matches only
			// the empty argument and not a longer option name.
			Assert.Contains("Error: " + error + Environment.NewLine, output);
			Assert.Contains("Usage:", output);
		}

		[Fact]
		public void VerifyReportsTheCallThatNeitherCatchesNorDeclares()
		{
			string output;
			// The Total line writes a lowercase "error", which the case-sensitive search skips, so
			// exactly one report carries "ERROR".
			Assert.Equal(1, Run(out output, "-l", "./Shop.dll"));
			Assert.Equal(1, Count(output, "ERROR"));
			Assert.Contains("ERROR: Shop => Calling method 'Void Shop.Store::Place(Int32 count)' throws unhandled exception 'Shop.OrderError' in method 'Void Shop.Store::PlaceOne()'.", output);
			// This is the progress line naming the disassembly; the -s test expects it to
			// disappear.
			Assert.Contains("Shop.il", output);
			Assert.Contains("Total: 1 error, 0 warnings, 1 assembly", output);
		}

		[Fact]
		public void CallGraphRules()
		{
			string output;
			// Four errors come from CallsUnhandled, ThrowsUnhandled, RethrowsUnhandled and CycleB,
			// and two warnings from NeverThrows and CatchesNeverThrown.
			Assert.Equal(1, Run(out output, "-l", "./Rules.dll"));
			Assert.Contains("Calling method 'Void Rules.Calls::Thrower()' throws unhandled exception 'Rules.RuleError' in method 'Void Rules.Calls::CallsUnhandled()'.", output);
			Assert.Contains("ERROR: Rules => Thrown exception 'Rules.RuleError' is unhandled in method 'Void Rules.Calls::ThrowsUnhandled()'.", output);
			Assert.Contains("ERROR: Rules => Rethrown exception 'Rules.RuleError' is unhandled in method 'Void Rules.Calls::RethrowsUnhandled()'.", output);
			Assert.Contains("WARNING: Rules => Exception Rules.RuleError is never thrown in method 'Void Rules.Calls::NeverThrows()'.", output);
			Assert.Contains("WARNING: Rules => Exception Rules.RuleError is caught but might never be thrown in method 'Void Rules.Calls::CatchesNeverThrown()'.", output);
			// CycleB must be reported exactly once even though the cycle makes it analysed twice.
			Assert.Equal(1, Count(output, "Calling method 'Void Rules.Calls::CycleA(Int32 n)' throws unhandled exception 'Rules.RuleError' in method 'Void Rules.Calls::CycleB(Int32 n)'."));
			Assert.DoesNotContain("CallsCaught", output);
			Assert.DoesNotContain("CallsDeclared", output);
			Assert.DoesNotContain("in method 'Void Rules.Calls::CycleA", output);
			Assert.Contains("Total: 4 errors, 2 warnings", output);
		}

		[Fact]
		public void SystemAssembliesAndAttributeRules()
		{
			string output;
			// Listing IOException as an assembly-level checked exception aborts the assembly
			// before any method is checked.
			Assert.Equal(1, Run(out output, "-l", "./AttrErrors.dll"));
			Assert.Contains("ERROR: AttrErrors => System exception 'System.IO.IOException' is not allowed to be defined as checked exception in assembly: AttrErrors", output);
			Assert.Contains("Aborted: AttrErrors, error(s) in assembly attributes.", output);

			// With -t the system-exception assembly error is gone and the per-method Throws checks
			// run instead.
			Assert.Equal(1, Run(out output, "-l", "-t", "./AttrErrors.dll"));
			Assert.DoesNotContain("is not allowed to be defined as checked exception", output);
			Assert.Contains("ERROR: AttrErrors => Exception type 'AttrErrors.OtherError' is not declared in the assembly for method: Void AttrErrors.Decls::Undeclared()", output);
			Assert.Contains("ERROR: AttrErrors => System exception 'System.IO.IOException' cannot be used in 'throws' attribute for method: Void AttrErrors.Decls::SystemType()", output);
			Assert.Contains("ERROR: AttrErrors => Type load failed in 'throws' attribute for the method: Void AttrErrors.Decls::Unloadable(). Cannot load type 'AttrErrors.MissingError'.", output);
			Assert.Contains("WARNING: AttrErrors => Double exception type 'AttrErrors.AttrError' declaration in method: Void AttrErrors.Decls::Twice()", output);
			Assert.Contains("WARNING: AttrErrors => Derived exceptions 'AttrErrors.AttrError' and 'AttrErrors.SubError' should not be used in declaration of method: Void AttrErrors.Decls::Derived(). Use supertype only.", output);
			Assert.Contains("Total: 3 errors, 2 warnings", output);

			// Look-alike overloads over generic parameters (whose types have no full name).
			Run(out output, "-l", "-t", "-s", "mscorlib");
			Assert.DoesNotContain("CLR system error", output);
		}

		[Fact]
		public void WarningsCountAsErrorsWithW()
		{
			string output;
			// Warnings alone still exit with 0; adding -w turns the same run into exit code 1.
			Assert.Equal(0, Run(out output, "-l", "./Warnings.dll"));
			Assert.Contains("WARNING: Warnings => Checked exception 'Warnings.SubWarnError' has its subtype or supertype declared in the assembly 'Warnings' as checked exception too.", output);
			Assert.Contains("WARNING: Warnings => Checked exception type 'Warnings.UnusedError' declared but never used in method declarations in this assembly.", output);
			// SubWarnError is used by Send's Throws, so it must not appear among the unused
			// declarations.
			Assert.DoesNotContain("'Warnings.SubWarnError' declared but never used", output);
			Assert.Contains("Total: 0 errors, 3 warnings", output);

			Assert.Equal(1, Run(out output, "-l", "-w", "./Warnings.dll"));
		}

		[Fact]
		public void SilentPrintsOnlyTheReports()
		{
			string output;
			Assert.Equal(1, Run(out output, "-l", "-s", "./Shop.dll"));
			Assert.Contains("ERROR: Shop => ", output);
			Assert.DoesNotContain("Shop.il", output);
			Assert.DoesNotContain("Total:", output);
		}

		[Fact]
		public void FullPathsInProgressLines()
		{
			string output;
			Run(out output, "-l", "-f", "./Shop.dll");
			// The expected path is built from the base directory, so it must equal the tool's
			// resolved path character for character.
			Assert.Contains("Shop.il (" + Path.Combine(dir, "Shop.dll") + ")", output);
		}

		[Fact]
		public void ReferencedAssembliesWithR()
		{
			string output;
			Run(out output, "-l", "./Shop.dll");
			Assert.DoesNotContain("Cyvora.CLRxLint.Attrs", output);

			// With -r the tool also follows references: mscorlib is skipped as a system assembly
			// and the attribute assembly is checked, giving two assemblies in total.
			Run(out output, "-l", "-r", "./Shop.dll");
			Assert.Contains("System assembly skipped: mscorlib", output);
			Assert.Contains("Cyvora.CLRxLint.Attrs.il", output);
			Assert.Contains("2 assemblies", output);
		}

		[Fact]
		public void SkipAssemblyWithX()
		{
			string output;
			// "shop" skips the assembly named Shop, so the -x name match ignores case.
			Assert.Equal(0, Run(out output, "-l", "-x", "shop", "./Shop.dll"));
			Assert.Contains("...skipped.", output);
			Assert.DoesNotContain("ERROR", output);

			// A near-miss name skips nothing, and the Place error is reported again.
			Assert.Equal(1, Run(out output, "-l", "-x", "Sh0p", "./Shop.dll"));
			Assert.DoesNotContain("...skipped.", output);
		}

		[Fact]
		public void LowLevelWarningsWithE()
		{
			string output;
			Run(out output, "-l", "./Warnings.dll");
			Assert.DoesNotContain("was not found during RTTI phase", output);

			// The two implicit operators in Warnings differ only by return type; -e reveals the
			// warning about the one reflection cannot match.
			Run(out output, "-l", "-e", "./Warnings.dll");
			Assert.Contains("WARNING: Warnings => Disassembled method 'Warnings.Sender::op_Implicit(...)' was not found during RTTI phase and will be skipped.", output);
		}

		[Fact]
		public void ListFileNamesTheAssemblies()
		{
			string list = Path.Combine(dir, "list.txt");
			// The blank line and the spaces around the second path check that the list file is
			// read leniently; it is written to the base directory so @list.txt resolves there.
			File.WriteAllText(list, "./Warnings.dll\n\n  ./Shop.dll  \n");
			string output;
			Assert.Equal(1, Run(out output, "-l", "@list.txt"));
			Assert.Contains("Warnings.il", output);
			Assert.Contains("ERROR: Shop => Calling method", output);
			Assert.DoesNotContain("CLR system error", output);
		}

		[Fact]
		public void AssembliesAfterAnErrorAreSkipped()
		{
			string output;
			// AttrErrors aborts, and the assembly after it is skipped without being disassembled.
			Assert.Equal(1, Run(out output, "-l", "./AttrErrors.dll", "./Shop.dll"));
			Assert.Contains("Skipping: ./Shop.dll, error(s) in previous assembly.", output);
			Assert.DoesNotContain("Shop.il", output);
		}

		[Fact]
		public void LoadingErrors()
		{
			// A text file with a .dll name separates the "not valid .NET assembly" error from the
			// error for a missing file.
			File.WriteAllText(Path.Combine(dir, "NotAnAssembly.dll"), "text");
			string output;
			Assert.Equal(1, Run(out output, "-l", "./Missing.dll"));
			Assert.Contains("ERROR: ./Missing.dll => Specified assembly or one of its dependencies not found or cannot be loaded.", output);

			Assert.Equal(1, Run(out output, "-l", "./NotAnAssembly.dll"));
			Assert.Contains("ERROR: ./NotAnAssembly.dll => Specified file is not valid .NET assembly.", output);
		}

		[Fact]
		public void UsageExampleChecksTheToolItself()
		{
			string output;
			// The slash form /r is accepted like -r, and the tool checks itself and its attribute
			// assembly with no errors.
			Assert.Equal(0, Run(out output, "-l", "/r", "./clrxlint.exe"));
			Assert.Contains("clrxlint.*", output);
			Assert.Contains("Cyvora.CLRxLint.Attrs.*", output);
			Assert.Contains("Total: 0 errors", output);
		}
	}
}
