/*
 * Checks the exceptions declared on .NET methods in three passes that share the static AsmCache
 * and this object's ProcessingResult. RttiAnalyses loads an assembly by reflection, builds
 * descriptors for its modules, classes and methods, validates Throws and CheckedExceptions
 * attributes, and can recurse into referenced assemblies. MsilAnalyses runs ildasm on each cached
 * assembly and parses the text into method bodies that keep only call, callvirt, newobj, jmp,
 * throw and rethrow instructions and the exception clauses. CallGraphAnalyses then walks callees
 * depth first and classes each possible exception as caught, declared or unhandled. Each pass
 * relies on the method states that the previous pass set.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Security;
using Cyvora.CLRxLint.Attrs;
using Cyvora.CLRxLint.RegexGen;

namespace Cyvora.CLRxLint
{
	/// <summary>
	/// The lists below are instance fields, so they span every assembly this instance processes.
	/// Warnings that are issued only once are therefore issued once per run, not once per assembly.
	/// </summary>
	internal class Processor
	{
		/// <summary>
		/// Counts the assemblies held in the static AsmCache. RttiAnalyses adds an assembly only
		/// after it passes, so skipped assemblies and those aborted for errors are not counted. The
		/// cache is static, so the count is not limited to this instance.
		/// </summary>
		internal int AsmCount
		{
			get 
			{
				return AsmCache.Count;
			}
		}
		//-------------------------------------------------------------------------------
		const string LABEL_PREFIX = "IL_";
		private CmdLineOptions opts;
		/// <summary>
		/// Sink for all errors and warnings. CallGraphAnalyses swaps in a throwaway instance while
		/// it reruns queued methods. Its Errors count also decides the aborts in RttiAnalyses.
		/// </summary>
		private ProcessingResult result;
		/// <summary>
		/// Last source position read from a .line directive. It is shared across methods and reset
		/// only once per assembly, in ParseAssembly. An instruction with no .line of its own
		/// therefore gets the nearest earlier position. Descriptors receive a new
		/// SourceInfoDescriptor built from this one, because this one keeps changing.
		/// </summary>
		private SourceInfoDescriptor currSrcInfoDx = new SourceInfoDescriptor();
		/// <summary>
		/// Full names of assemblies excluded by an option or as system assemblies. RttiAnalyses
		/// checks it so that a reference leading back to one of them returns at once.
		/// </summary>
		private ArrayList skippedAsms = new ArrayList();
		/// <summary>
		/// Simple method names already warned about as unmatched call targets. The key is the name
		/// alone, so there is one warning per name even across different classes and assemblies.
		/// </summary>
		private ArrayList unmatchedMethods = new ArrayList();
		/// <summary>
		/// Class labels already reported as missing from reflection, so each label is warned about
		/// once per run.
		/// </summary>
		private ArrayList unfoundClasses = new ArrayList();
		/// <summary>
		/// First-in first-out queue of methods whose analysis met a callee that was still
		/// IN_PROGRESS, which means a call cycle. CallGraphAnalyses reruns them after its first
		/// pass.
		/// </summary>
		private ArrayList revisit = new ArrayList();
		/// <summary>
		/// The default checked exception type. It is added to an assembly's checked set when the
		/// assembly's attributes name neither it nor a subtype of it.
		/// </summary>
		private Type checkedExceptionType = typeof(CheckedException);

		internal Processor(CmdLineOptions opts, ProcessingResult result)
		{ 
			// Stores the options and the result sink used by every pass.
			this.opts = opts;
			this.result = result; 
		}
		//-------------------------------------------------------------------------------
		[Throws(typeof(CLRxLintError))]
		internal void CallGraphAnalyses()
		{
			// First pass: each method of each non-empty cached assembly is analysed, global
			// methods before class methods. AnalyzeMethod recurses into callees, so many methods
			// are already finished when this loop reaches them and then return at once.
			foreach (AsmDescriptor asmDx in AsmCache.Asms)
			{
				// Empty assemblies are skipped here. ParseMethodBody also records no call into
				// them, so their methods are never reached through callees either.
				if (asmDx.IsEmpty) continue;
				if (opts.Verbose)
				{
					if (!opts.ShowPaths)
						Logger.Println(String.Format("{0}.{1}", asmDx.DisplayName, asmDx.GetSrcExtSpec()));
					else
						Logger.Println(String.Format("{0}.{1} ({2})", asmDx.DisplayName, asmDx.GetSrcExtSpec(), asmDx.Asm.Location));
				}
				foreach (ModuleDescriptor moduleDx in asmDx.Modules)
				{
					foreach (MethodDescriptor methodDx in moduleDx.Globals)
						AnalyzeMethod(methodDx);
					foreach (ClassDescriptor classDx in moduleDx.Classes)
						foreach (ArrayList methodsWithSameName in classDx.Methods.Values)
							foreach (MethodDescriptor methodDx in methodsWithSameName)
								AnalyzeMethod(methodDx);
				}
			}
			{
				// A method that took part in a call cycle was left IN_PROGRESS and queued in
				// revisit. It is reset to MSIL_OK and analysed again, now that its callees have
				// final states. The queue is drained first-in first-out. Its first pass already
				// reported everything the second one can find, so the second one is not reported.
				while (revisit.Count > 0)
				{
					MethodDescriptor methodDx = (MethodDescriptor) revisit[0];
					revisit.RemoveAt(0);
					// Resetting to MSIL_OK is what lets AnalyzeMethod enter the body again; in a
					// DONE state it would return at once. Every AnalyzeMethod call that returns
					// normally leaves its method in a state other than IN_PROGRESS. During the
					// rerun no other method is IN_PROGRESS, and a call to itself does not set
					// foundRevisit, so the rerun queues nothing and this loop ends.
					methodDx.State =  MethodState.MSIL_OK;
					ProcessingResult reported = result;
					result = new ProcessingResult();
					// Logger output is muted for the rerun. The finally block restores Console.Out
					// and the real result even when the rerun throws, so later reports still reach
					// the caller's sink.
					Logger.SetTo(TextWriter.Null);
					try
					{
						AnalyzeMethod(methodDx);
					}
					finally
					{
						Logger.SetTo(Console.Out);
						result = reported;
					}
					// A rerun that starts from MSIL_OK must end in a DONE state. Any other state
					// means AnalyzeMethod stopped between state changes.
					switch (methodDx.State)
					{
						case MethodState.DONE_OK:
						case MethodState.DONE_FAILED:
							break;
						default: throw new Assertion(String.Format("Invalid method state '{0}'", methodDx.State));
					}
				}
			}
		}

		//-------------------------------------------------------------------------------
		[Throws(typeof(CLRxLintError))]
		internal void AnalyzeMethod(MethodDescriptor methodDx)
		{
			// Moves one method through its states. MSIL_FAILED becomes DONE_FAILED, and finished
			// or in-progress methods return unchanged. RTTI_OK methods, which were reflected but
			// have no parsed body, end here unless they are native or runtime-implemented. Only
			// MSIL_OK methods have their recorded instructions checked. Each call, newobj or jmp
			// analyses its callee first, so results build up from the bottom of the call graph,
			// and a failed callee fails the caller at once.
			MethodImplAttributes attrs;
			ArrayList throwables;
			bool foundRevisit;
			int i;
			bool analyzed;
			if (methodDx.State == MethodState.MSIL_FAILED) 
			{
				methodDx.State = MethodState.DONE_FAILED;
				return;
			}
			// IN_PROGRESS means the method is on the current recursion stack. Returning here
			// breaks call cycles; the caller notes the cycle through foundRevisit.
			if (methodDx.State == MethodState.DONE_OK 
				|| methodDx.State == MethodState.DONE_FAILED 
				|| methodDx.State == MethodState.IN_PROGRESS) 
			{
				return;
			}
			if (methodDx.State == MethodState.RTTI_OK) 
			{
				// Native and runtime-implemented methods have no IL body to check and count as
				// passing. Any other RTTI_OK method stays RTTI_OK, and callers skip it.
				attrs = methodDx.Info.GetMethodImplementationFlags();
				if (((attrs & MethodImplAttributes.Native) == MethodImplAttributes.Native) 
					|| (attrs & MethodImplAttributes.CodeTypeMask) == MethodImplAttributes.Runtime)
				{
					methodDx.State = MethodState.DONE_OK;
					return;
				}
				if (opts.LowLevelWarns)
				{
					result.Add((byte)ResultCat.Warning, methodDx.ModuleDx.AsmDx.DisplayName, 
						string.Format("Method '{0}' was not found in diassembled assembly and will be skipped.", Utils.GetMethodDesc(methodDx.Info)));
				}
				return;
			}
			// Every other state is handled above, so any state but MSIL_OK here is an internal
			// error.
			if (methodDx.State != MethodState.MSIL_OK) throw new Assertion(String.Format("Invalid method state '{0}'", methodDx.State));

			// The method is marked before its body is walked, so a recursive call, direct or
			// through other methods, sees the cycle instead of recursing without end.
			methodDx.State = MethodState.IN_PROGRESS;
			// Exception types this method lets escape under its own declaration. They are gathered
			// for the never-thrown check after the loop.
			throwables = new ArrayList();
			foundRevisit = false;
			int len = methodDx.BodyDx.InstrCount;
			// Cleared by any unhandled exception, which makes the method end DONE_FAILED. Scanning
			// still continues, so every unhandled case in the body is reported.
			analyzed = true;

			for (i = 0; i < len; i++)
			{
				InstrDescriptor instrDx = methodDx.BodyDx.GetInstrDx(i);
				switch (instrDx.Id)
				{
					case InstrIds.INSTR_CALL:
					case InstrIds.INSTR_CALLVIRT:
					case InstrIds.INSTR_JMP:
					case InstrIds.INSTR_NEWOBJ:
					{
						// Only call-like instructions carry a target method descriptor, which
						// ParseMethodBody resolved through MatchMethodSignature.
						MethodInstrDescriptor methodInstrDx = (MethodInstrDescriptor) instrDx;
						MethodDescriptor calledMethodDx = methodInstrDx.MethodDx;
						// Depth first: after this call the callee is in a DONE state, still
						// RTTI_OK, or IN_PROGRESS if it is on the current stack.
						AnalyzeMethod(calledMethodDx);
						switch (calledMethodDx.State)
						{
							// A callee with no parsed body contributes nothing. Here continue
							// moves on to the next instruction, so that callee's declared types
							// are not checked.
							case MethodState.RTTI_OK:
								continue; //for
							case MethodState.MSIL_FAILED:
							case MethodState.DONE_FAILED:
								// A failed callee makes this method DONE_FAILED at once. The
								// never-thrown and unused-catch checks after the loop are then
								// skipped for this method.
								methodDx.State = MethodState.DONE_FAILED;
								return;
							case MethodState.MSIL_OK:
								// AnalyzeMethod never returns with MSIL_OK, so reaching this case
								// means a state change went wrong.
								throw new Assertion(string.Format("Wrong method state '{0}' for the method '{1}'", calledMethodDx.State, Utils.GetMethodDesc(calledMethodDx.Info)));
							case MethodState.IN_PROGRESS:
								// A callee still IN_PROGRESS is part of a cycle with this method,
								// and its declared types are still checked below. A direct call to
								// itself needs no revisit.
								if (!calledMethodDx.Equals(methodDx))
									foundRevisit = true; //there is a recursion
								break;
						}
						// Each exception type the callee declares is classified at the call's
						// label. A covering catch handles it; this method's own declaration
						// propagates it; otherwise it is an error.
						foreach (Type type in calledMethodDx.ThrowsTypes)
						{
							ThrowType throwType = IsThrowableAt(type, instrDx.Label, methodDx.BodyDx);
							switch (throwType)
							{
								case ThrowType.THROW_CAUGHT:
									break;
								case ThrowType.THROW_FAILED:
									analyzed = false;
									result.Add((byte)ResultCat.Error, methodDx.ModuleDx.AsmDx.DisplayName, string.Format("Calling method '{0}' throws unhandled exception '{1}' in method '{2}'.", Utils.GetMethodDesc(calledMethodDx.Info), type, Utils.GetMethodDesc(methodDx.Info)), instrDx.SrcInfoDx);
									break;
								case ThrowType.THROW_PROPAGATED:
									throwables.Add(type); //this thrown exception will be doubled checked later
									break;
								default: throw new Assertion("Invalid throwable analyses type.");
							}
						}
						break;
					}
					case InstrIds.INSTR_RETHROW:
					{
						//search for enclosing try
						int maxBegin = int.MaxValue;
						// maxBegin holds the length of the smallest catch handler found so far, so
						// the innermost handler that contains the rethrow is chosen. Example:
						// handlers IL_0010 to IL_0040 and IL_0020 to IL_0030 around a rethrow at
						// IL_0028 give lengths 0x30 and 0x10, so the second handler is chosen.
						SEHDescriptor enclSeh = null;
						foreach (SEHDescriptor sehDx in methodDx.BodyDx.Sehs)
						{
							if (sehDx.Type != SEHTypes.CATCH_TYPE) continue;
							// Handler bounds are inclusive at both ends.
							if (instrDx.Label < sehDx.HandlerBegin || instrDx.Label > sehDx.HandlerEnd) continue;
							int len2 = sehDx.HandlerEnd - sehDx.HandlerBegin;
							if (len2 < maxBegin)
							{
								maxBegin = len2;
								enclSeh = sehDx;
							}
						}
						// A rethrow that lies in no catch handler cannot be given a type, so it is
						// reported and fails the method.
						if (enclSeh == null)
						{
							analyzed = false;
							result.Add((byte)ResultCat.Error, methodDx.ModuleDx.AsmDx.DisplayName, string.Format("Cannot find enclosing 'try-catch' for 'rethrow' instruction in the method '{0}'.", Utils.GetMethodDesc(methodDx.Info)), instrDx.SrcInfoDx);
						}
						else
						{
							ClassNameDescriptor enclClassNameDx = enclSeh.ClassNameDx;
							// A catch type whose module was not resolved is not checked at all.
							if (enclClassNameDx.ModuleDx != null)
							{
								Type type = Utils.LoadType(enclClassNameDx.ModuleDx.AsmDx.Asm, enclClassNameDx.ClassName);
								// Only types that ContainsTypeOrSuperType accepts for this
								// method's assembly are examined; RttiAnalyses fills that set
								// through AddType. Here continue moves on to the next instruction.
								if (!methodDx.ModuleDx.AsmDx.ContainsTypeOrSuperType(type)) continue; //this is not asm exception, so skip
								// The rethrow label is classified against the try blocks around
								// it, so an outer catch can handle a rethrown exception.
								ThrowType throwType = IsThrowableAt(type, instrDx.Label, methodDx.BodyDx);
								switch (throwType)
								{
									case ThrowType.THROW_CAUGHT:
										break;
									case ThrowType.THROW_FAILED:
										analyzed = false;
										result.Add((byte)ResultCat.Error, methodDx.ModuleDx.AsmDx.DisplayName, string.Format("Rethrown exception '{0}' is unhandled in method '{1}'.", type, Utils.GetMethodDesc(methodDx.Info)), instrDx.SrcInfoDx);
										break;
									case ThrowType.THROW_PROPAGATED:
										throwables.Add(type); //this thrown exception will be doubled checked later
										break;
									default: throw new Assertion("Invalid throwable analyses type.");
								}
							}
						}
						break;
					}
					case InstrIds.INSTR_THROW:
					{
						// ParseMethodBody records a throw only right after a recorded newobj, so
						// parsed bodies pass this test. The type thrown is the class whose
						// constructor that newobj calls.
						if (i == 0 || methodDx.BodyDx.GetInstrDx(i-1).Id != InstrIds.INSTR_NEWOBJ)
							throw new Assertion(string.Format("Unsupported 'throw' use in the method '{0}'.", Utils.GetMethodDesc(methodDx.Info)));
						ThrowInstrDescriptor throwInstrDx = (ThrowInstrDescriptor) instrDx;
						// PrevInstr is the last IL opcode before the throw, not the last recorded
						// instruction. Example: the sequence newobj, stloc.0, ldloc.0, throw
						// passes the test above, because stloc and ldloc are not recorded.
						// PrevInstr is ldloc.0, though, so only a warning is given.
						if (throwInstrDx.PrevInstr != TokIds.INSTR_NEWOBJ)
						{
							result.Add((byte)ResultCat.Warning, methodDx.ModuleDx.AsmDx.DisplayName, string.Format("Exact thrown type cannot be determine in method '{0}'.", Utils.GetMethodDesc(methodDx.Info)), instrDx.SrcInfoDx);
						}
							else
						{
							InstrDescriptor newobjInstrDx = methodDx.BodyDx.GetInstrDx(i-1); //get 'newobj' instruction
							ClassNameDescriptor classNameDx = ((MethodInstrDescriptor) newobjInstrDx).MethodDx.ClassDx.ClassNameDx;
							// The exception type is loaded from the assembly of the module in
							// which the constructor's class was found.
							Type throwType = Utils.LoadType(classNameDx.ModuleDx.AsmDx.Asm, classNameDx.ClassName);
							if (methodDx.ModuleDx.AsmDx.ContainsTypeOrSuperType(throwType)) //otherwise this is not asm exception, so skip
							{
								switch (IsThrowableAt(throwType, instrDx.Label, methodDx.BodyDx))
								{
									case ThrowType.THROW_CAUGHT:
										break;
									case ThrowType.THROW_FAILED:
										analyzed = false;
										result.Add((byte)ResultCat.Error, methodDx.ModuleDx.AsmDx.DisplayName, string.Format("Thrown exception '{0}' is unhandled in method '{1}'.", throwType, Utils.GetMethodDesc(methodDx.Info)), instrDx.SrcInfoDx);
										break;
									case ThrowType.THROW_PROPAGATED:
										throwables.Add(throwType); //this thrown exception will be doubled checked later
										break;
									default: throw new Assertion("Invalid throwable analyses type.");
								}
							}
						}
						break;
					}
					default: throw new Assertion("Unknown instruction ID: " + instrDx.Id);
				}
			}

			//do not check interface methods
			if (methodDx.IsGlobal || !methodDx.ClassDx.IsInterface)
			{
				//do not check abstract and virtual methods - these methods are overriden optionally
				if (!methodDx.Info.IsAbstract && !methodDx.Info.IsVirtual)
				{
					//check that every declared exception type is used in method body (thrown)
					foreach (Type type in methodDx.ThrowsTypes)
					{
						// found becomes true when some propagated type equals or derives from the
						// declared type. Example: a declared IOFailure is satisfied by a
						// propagated FileFailure that derives from it, but a declared FileFailure
						// is not satisfied by a propagated IOFailure.
						bool found = false;
						foreach (Type thrType in throwables)
						{
							if (type.IsAssignableFrom(thrType))
							{
								found = true;
								break;
							}
						}
						if (!found)
							result.Add((byte)ResultCat.Warning, methodDx.ModuleDx.AsmDx.DisplayName, string.Format("Exception {0} is never thrown in method '{1}'.", type, Utils.GetMethodDesc(methodDx.Info)), methodDx.SrcInfoDx);
					}
				}
			}

			//find system catches
			foreach (SEHDescriptor sehDx in methodDx.BodyDx.Sehs)
			{
				//search for those 'catch' blocks which were never used
				if (!sehDx.Used && sehDx.ClassNameDx != null && sehDx.ClassNameDx.IsResolved) 
				{
					// Only catch handlers that IsThrowableAt never marked Used are considered,
					// which is why this check runs after every instruction has been classified.
					// Finally, fault and filter clauses are never given a class name in
					// ParseMethodBody, so they fail the null test. The catch type is loaded
					// through LoadAssembly.
					if (methodDx.ModuleDx.AsmDx.ContainsTypeOrSuperType(Utils.LoadType(LoadAssembly(sehDx.ClassNameDx.QualifAsmName), sehDx.ClassNameDx.ClassName)))
						result.Add((byte)ResultCat.Warning, methodDx.ModuleDx.AsmDx.DisplayName, string.Format("Exception {0} is caught but might never be thrown in method '{1}'.", sehDx.ClassNameDx.ClassName, Utils.GetMethodDesc(methodDx.Info)), methodDx.SrcInfoDx);
				}
			}

			// A method that met a cycle is queued once for a second pass. Its state is still
			// IN_PROGRESS here, as the invariant checks, and it is overwritten just below.
			if (foundRevisit)
			{
				if (!revisit.Contains(methodDx)) revisit.Add(methodDx);
				Assertion.Invariant(methodDx.State == MethodState.IN_PROGRESS);
			}

			// The final state depends only on unhandled exceptions found in the loop; warnings do
			// not change it.
			methodDx.State = analyzed ? MethodState.DONE_OK : MethodState.DONE_FAILED;
		}

		/// <summary>
		/// Classifies one exception type at an instruction label. It returns THROW_CAUGHT when a
		/// catch whose try range covers the label accepts the type, THROW_PROPAGATED when one of
		/// the method's own declared types accepts it, and THROW_FAILED otherwise. Catches are
		/// tried in Sehs order. The first one that accepts is marked Used, which AnalyzeMethod
		/// later reads for its unused-catch warning.
		/// </summary>
		[Throws(typeof(CLRxLintError))]
		private ThrowType IsThrowableAt(Type type, int label, MethodBodyDescriptor body)
		{
			//check if it's catched (if instruction is inside 'try' block)
			foreach (SEHDescriptor sehDx in body.Sehs)
			{
				if (sehDx.Type != SEHTypes.CATCH_TYPE) continue;
				// Try bounds are inclusive. Finally, fault and filter clauses never catch here.
				if (label < sehDx.TryBegin || label > sehDx.TryEnd) continue;
				ClassNameDescriptor classNameDx = sehDx.ClassNameDx;
				// A catch with no class name, or whose assembly is not in AsmCache, is passed
				// over, so it can neither catch nor be marked Used.
				if (classNameDx == null || !AsmCache.ContainsAsm(classNameDx.QualifAsmName))
					continue;

				Type thrType = Utils.LoadType(LoadAssembly(classNameDx.QualifAsmName), classNameDx.ClassName);
				if (Utils.IsAssignable(thrType, type)) 
				{
					sehDx.Used = true;
					return ThrowType.THROW_CAUGHT;
				}
			}

			//check if it's declared
			foreach (Type thrType in body.MethodDx.ThrowsTypes)
			{
				// Only the method's own declared types count here. A caller must therefore declare
				// a callee's exception itself in order to pass it on.
				if (Utils.IsAssignable(thrType, type))
					return ThrowType.THROW_PROPAGATED;
			}
			return ThrowType.THROW_FAILED;
		}

		//-------------------------------------------------------------------------------

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		internal void MsilAnalyses()
		{
			// Runs ildasm on every cached assembly in cache order, including the referenced ones
			// that RttiAnalyses added. The first error stops the loop.
			foreach (AsmDescriptor asmDx in AsmCache.Asms)
			{
				if (opts.Verbose)
				{
					if (!opts.ShowPaths)
						Logger.Println(String.Format("{0}.il", asmDx.DisplayName));
					else
						Logger.Println(String.Format("{0}.il ({1})", asmDx.DisplayName, asmDx.Asm.Location));
				}
				try 
				{
					ParseAssembly(asmDx);
				} 
				catch (CLRxLintError err) 
				{ 
					// The failing assembly is attached to the error. Then throw; rethrows it,
					// which keeps the original stack trace.
					err.AsmDx = asmDx;
					throw;
				}
			}
		}

		//-------------------------------------------------------------------------------

		private static readonly string[] SYS_ASMS = new string[]
			{
				"Accessibility",
				"ADODB",
				"ADODB",
				"bjcor",
				"BJLIB",
				"CalcR",
				"CalcR",
				"com.ms.com.ILWrappers",
				"com.ms.wfc.ILWrappers",
				"CRVsPackageLib",
				"CRVsPackageLib",
				"CrystalDecisions.CrystalReports.Engine",
				"CrystalDecisions.CrystalReports.Engine",
				"CrystalDecisions.ReportSource",
				"CrystalDecisions.ReportSource",
				"CrystalDecisions.Shared",
				"CrystalDecisions.Shared",
				"CrystalDecisions.Web",
				"CrystalDecisions.Web",
				"CrystalDecisions.Windows.Forms",
				"CrystalDecisions.Windows.Forms",
				"CrystalEnterpriseLib",
				"CrystalEnterpriseLib",
				"CrystalInfoStoreLib",
				"CrystalInfoStoreLib",
				"CrystalKeyCodeLib",
				"CrystalKeyCodeLib",
				"CrystalPluginMgrLib",
				"CrystalPluginMgrLib",
				"CrystalReportPluginLib",
				"CrystalReportPluginLib",
				"cscompmgd",
				"CustomMarshalers",
				"EnvDTE",
				"EnvDTE",
				"Extensibility",
				"IEExecRemote",
				"IEHost",
				"IIEHost",
				"ISymWrapper",
				"JSharpCodeProvider",
				"Microsoft.JScript",
				"Microsoft.mshtml",
				"Microsoft.StdFormat",
				"Microsoft.VisualBasic",
				"Microsoft.VisualBasic.Compatibility",
				"Microsoft.VisualBasic.Compatibility",
				"Microsoft.VisualBasic.Compatibility.Data",
				"Microsoft.VisualBasic.Compatibility.Data",
				"Microsoft.VisualBasic.Vsa",
				"Microsoft.VisualC",
				"Microsoft.VisualStudio.VCCodeModel",
				"Microsoft.VisualStudio.VCProject",
				"Microsoft.VisualStudio.VCProjectEngine",
				"Microsoft.VisualStudio.VSHelp",
				"Microsoft.VisualStudio.VSHelp",
				"Microsoft.VisualStudioAnalyzer.Automation",
				"Microsoft.VisualStudioAnalyzer.EventFire",
				"Microsoft.VisualStudioAnalyzer.EventInstall",
				"Microsoft.VisualStudioAnalyzer.EventParsing",
				"Microsoft.VisualStudioAnalyzer.EventSubscriber",
				"Microsoft.VisualStudioAnalyzer.PrimaryEventCollector",
				"Microsoft.Vsa",
				"Microsoft.Vsa.Vb.CodeDOMProcessor",
				"Microsoft.Vsa.Vb.CodeDOMProcessor",
				"Microsoft_VsaVb",
				"msatinterop",
				"mscorcfg",
				"mscorlib",
				"MSDATASRC",
				"MSDATASRC",
				"MSDDSLMP",
				"MSDDSP",
				"Office",
				"Office",
				"Regcode",
				"SoapSudsCode",
				"SoapSudsCode",
				"StdFormat",
				"stdole",
				"stdole",
				"System",
				"System.Configuration.Install",
				"System.Data",
				"System.Design",
				"System.DirectoryServices",
				"System.Drawing",
				"System.Drawing.Design",
				"System.EnterpriseServices",
				"System.Management",
				"System.Messaging",
				"System.Runtime.Remoting",
				"System.Runtime.Serialization.Formatters.Soap",
				"System.Security",
				"System.ServiceProcess",
				"System.Web",
				"System.Web.RegularExpressions",
				"System.Web.Services",
				"System.Windows.Forms",
				"System.Xml",
				"TestServer",
				"TestServer",
				"TestServer",
				"TestServer",
				"TlbExpCode",
				"TlbExpCode",
				"TlbImpCode",
				"TlbImpCode",
				"vjscor",
				"VJSharpCodeProvider",
				"VJSharpUpgradeAnalyzer",
				"vjslib",
				"vjslibcw",
				"vjswfc",
				"VJSWfcBrowserStubLib",
				"vjswfccw",
				"VSLangProj",
				"VSLangProj",
				"VsMacroHierarchyLib",
				"WFC"
			};

		/// <summary>
		/// Reflection pass for one assembly, given as a path or an assembly name. It skips the
		/// assembly if it is cached or already skipped, then applies the skip options and loads the
		/// checked exception types from assembly attributes. It adds the default type if needed,
		/// builds the module descriptors and reports unused checked types. Finally it caches the
		/// descriptor and recurses into references. Any error recorded so far stops the assembly
		/// before it reaches the cache.
		/// </summary>
		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		internal void RttiAnalyses(string assembly)
		{
			// Loading comes before the duplicate test because the full name compared below is
			// known only after loading.
			Assembly asm = LoadAssembly(assembly);
			AsmDescriptor asmDx = new AsmDescriptor(asm);

			//check if the assembly was already analyzed (Fx assembly can be added by ProcessReferences())
			//or if the assembly should be skipped
			if (AsmCache.ContainsAsm(asmDx.FullName) || skippedAsms.Contains(asmDx.FullName))
				return;

			if (opts.Verbose)
			{
				if (!opts.ShowPaths)
					Logger.Println(String.Format("{0}", asmDx.DisplayName));
				else
					Logger.Println(String.Format("{0} ({1})", asmDx.DisplayName, asmDx.Asm.Location));
			}
			// A skip option may match either the display name or the full name.
			if (opts.IsSkipAsm(asmDx.DisplayName) || opts.IsSkipAsm(asmDx.FullName))
			{
				skippedAsms.Add(asmDx.FullName);
				if (opts.Verbose) Logger.Println("...skipped.");
				return;
			}
					
			//skip assemblies from system
			if (opts.SkipSysAsms && IsSystem(asmDx.DisplayName))
			{
				skippedAsms.Add(asmDx.FullName);
				if (opts.Verbose) Logger.Println(String.Format("System assembly skipped: {0}", asmDx.DisplayName));
				return;
			}
					
			object[] attrbutes = asm.GetCustomAttributes(typeof(CheckedExceptionsAttribute), false);
			//if programmer doesn't explicitly defined the 'checked exception', define it now
			bool checkedExceptionsDefined = false;
					
			if (attrbutes.Length > 0)
			{
				for (int i = 0; i < attrbutes.Length; i++)
				{
					//load types explicitly
					CheckedExceptionsAttribute attr = (CheckedExceptionsAttribute) attrbutes[i];
					try
					{
						// LoadTypes resolves the attribute's type names against this assembly. On
						// failure the error is reported and the remaining attributes are not read;
						// the error count then aborts the assembly below.
						attr.LoadTypes(asm);
					}
					catch (CLRxLintTypeLoadError err)
					{
						result.Add((byte) ResultCat.Error, asmDx.DisplayName, err.Message);
						break;
					}

					for (int j = 0; j < attr.Count; j++)
					{
						Type type = attr[j];
						// When system assemblies are skipped, a system exception type is reported
						// and left out of the checked set.
						if (opts.SkipSysAsms && IsSystem(type.Assembly.GetName().Name))
						{
							result.Add((byte) ResultCat.Error, asmDx.DisplayName, String.Format("System exception '{0}' is not allowed to be defined as checked exception in assembly: {1}", type.FullName, asmDx.DisplayName));
							continue;
						}
						// This test runs before AddType. The warning therefore fires when an
						// earlier attribute entry already added this type or a type related to it
						// by inheritance.
						if (asmDx.ContainsTypeOrHierarchyMember(type))
							result.Add((byte) ResultCat.Warning, asmDx.DisplayName, String.Format("Checked exception '{0}' has its subtype or supertype declared in the assembly '{1}' as checked exception too. Only one type from inheritance hierarchy can be declared as checked exception. Use supertype in most cases.", type.FullName, asmDx.DisplayName));

						// Naming CheckedException or any subtype of it counts as defining it, so
						// the default type is not added below.
						if (type.Equals(checkedExceptionType) || checkedExceptionType.IsAssignableFrom(type))
							checkedExceptionsDefined = true;
						asmDx.AddType(type);
					}
				}
			}
			// result.Errors counts every error added to this ProcessingResult so far, including
			// errors from assemblies processed earlier.
			if (result.Errors > 0)
			{
				if (opts.Verbose) Logger.Println(string.Format("Aborted: {0}, {1}.", asmDx.DisplayName, "error(s) in assembly attributes"));
				return;
			}

			//if 'checked exception' is not defined by programmer, define the 'checked exception' now (after checking system assembly attributes)
			if (!checkedExceptionsDefined) 
				asmDx.AddType(checkedExceptionType);

			try
			{
				// GetModules(false) leaves out resource modules. ProcessModule turns each
				// remaining module's types and methods into descriptors.
				foreach (Module module in asm.GetModules(false))
					asmDx.AddModule(ProcessModule(asmDx, module));
			}
			catch (FileNotFoundException err)
			{
				throw new CLRxLintError("Cannot find module(s) for assembly: " + asmDx.DisplayName, err);
			}
			if (result.Errors > 0)
			{
				if (opts.Verbose) Logger.Println(string.Format("Aborted: {0}, {1}.", asmDx.DisplayName, "error(s) in RTTI analyses"));
				return;
			}

			//report unused attributes
			if (attrbutes.Length > 0)
				CheckUnusedAttrs(asmDx);

			//push descriptor into cache
			AsmCache.Add(asmDx);
					
			//process referenced assemblies
			if (opts.RefAsms)
			{
				// This assembly is already in AsmCache when its references are walked. A chain of
				// references that leads back to it therefore stops at the ContainsAsm tests
				// instead of recursing forever. Each reference is passed by its full name, which
				// LoadAssembly hands to Assembly.Load.
				AssemblyName[] refAssemblies = asm.GetReferencedAssemblies();
				foreach (AssemblyName refAsm in refAssemblies)
				{
					if (!AsmCache.ContainsAsm(refAsm.FullName))
						RttiAnalyses(refAsm.FullName);
				}
			}
			// Because this runs after the recursion, an error in any referenced assembly, or in an
			// earlier one, also prints this assembly as aborted in verbose output. The assembly
			// still stays in the cache.
			if (result.Errors > 0 && opts.Verbose) Logger.Println(string.Format("Aborted: {0}, {1}.", asmDx.DisplayName, "error(s) in referenced assemblies"));
		}
			
		[Throws(typeof(AnalysesError))]
		private void CheckUnusedAttrs(AsmDescriptor asmDx)
		{
			// Works on a new ArrayList built from CheckedTypes, so removals leave the assembly's
			// own set alone. The default type is removed first because it is never required to
			// appear in declarations. The walk returns as soon as every type has been seen in some
			// method.
			ArrayList types = new ArrayList(asmDx.CheckedTypes);
			types.Remove(checkedExceptionType); //ignore default exception
			foreach (ModuleDescriptor moduleDx in asmDx.Modules)
			{
				//check globals
				foreach (MethodDescriptor methodDx in moduleDx.Globals)
				{
					CheckUnusedAttrsInMethod(types, methodDx);
					if (types.Count == 0) return;
				}
				//check types
				foreach (ClassDescriptor classDx in moduleDx.Classes)
				{
					foreach (ArrayList methodsWithSameName in classDx.Methods.Values)
					{
						foreach (MethodDescriptor methodDx in methodsWithSameName)
						{
							CheckUnusedAttrsInMethod(types, methodDx);
							if (types.Count == 0) return;
						}
					}
				}
			}
			// Whatever remains was declared in the assembly attributes but never named, directly
			// or through a subtype, by any method's Throws attribute.
			foreach (Type type in types)
				result.Add((byte) ResultCat.Warning, asmDx.DisplayName, string.Format("Checked exception type '{0}' declared but never used in method declarations in this assembly.", type.FullName));
		}

		[Throws(typeof(AnalysesError))]
		private void CheckUnusedAttrsInMethod(ArrayList asmTypes, MethodDescriptor methodDx)
		{
			// Removes from asmTypes each type that equals, or is a supertype of, a type this
			// method declares. Example: with asmTypes [A, B] and A removed at i = 0, i-- makes the
			// next pass look at index 0 again, which now holds B, instead of skipping B.
			Type[] typesAttrUsed = methodDx.ThrowsTypes;
			for (int j = 0; j < typesAttrUsed.Length; j++)
			{
				for (int i = 0; i < asmTypes.Count; i++)
				{
					Type type = (Type) asmTypes[i];
					Type typeAttrUsed = typesAttrUsed[j];
					if (type.Equals(typeAttrUsed) || type.IsAssignableFrom(typeAttrUsed))
						asmTypes.RemoveAt(i--);
				}
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private ModuleDescriptor ProcessModule(AsmDescriptor asmDx, Module module)
		{
			//create module descriptor
			ModuleDescriptor moduleDx = new ModuleDescriptor(asmDx, module);

			//collect global functions
			foreach (MethodInfo method in module.GetMethods())
			{
				MethodDescriptor methodDx = new MethodDescriptor(moduleDx, method);
				// CheckAttrs validates each global method's Throws attributes as the method is
				// collected.
				CheckAttrs(methodDx);
				moduleDx.AddMethod(methodDx);
			}
			//region processing global methods
			{
				// Overloads are marked only after all global methods are added. ParseMethod reads
				// IsOverloaded to decide whether it must parse and match a signature.
				moduleDx.MarkOverloadedMethods();
			}

			//find all types in module, inspect its methods and exceptions in attributes
			try
			{
				foreach (Type type in module.GetTypes())
					moduleDx.AddClass(ProcessType(type, moduleDx));
			}
			catch (SecurityException err)
			{
				throw new CLRxLintError("Insufficient permission for getting module: " + module.FullyQualifiedName, err);
			}
			catch (ReflectionTypeLoadException err)
			{
				// When GetTypes fails, the types that did load are processed, and each loader
				// message is reported. Types holds a null for each failed type, while
				// LoaderExceptions holds only the failures, so the two are not matched by index.
				foreach (Type type in err.Types)
				{
					if (type != null)
						moduleDx.AddClass(ProcessType(type, moduleDx));
				}
				foreach (Exception loaderErr in err.LoaderExceptions)
					result.Add((byte)ResultCat.Warning, moduleDx.AsmDx.DisplayName, loaderErr.Message);
			}
			//region checking signature descriptors for global methods
			{
				// Each pass compares method i with every other method. On the first match the
				// whole group is removed and the scan starts over, because removal shifts the
				// indices. Example: with global methods f(a), f(b) and g, where f(a) and f(b)
				// cannot be told apart, the first pass removes both f methods and the second pass
				// finds nothing and ends.
				ArrayList list = moduleDx.Globals;
				bool removed = true;
				while (removed)
				{
					removed = false;
					for (int i = 0; i < list.Count; i++)
					{
						ArrayList matchList = null;
						for (int j = 0; j < list.Count; j++)
						{
							if (i == j) continue;
							if (!Utils.IsDistinct(((MethodDescriptor) list[j]).Info, ((MethodDescriptor) list[i]).Info)) 
							{
								if (matchList == null) matchList = new ArrayList(2);
								matchList.Add(list[j]);
							}
						}
						if (matchList != null)
						{
							result.Add((byte)ResultCat.Warning, moduleDx.AsmDx.DisplayName, string.Format("Global method '{0}' has one or more overloaded methods which signatures differ only by custom modifiers. Such methods will be skipped.",  Utils.GetMethodDesc(((MethodDescriptor) list[i]).Info)));
							list.Remove(list[i]);
							foreach (object obj in matchList) list.Remove(obj);
							removed = true; //list size was decreased - try again
							break;
						}
					}
				}
			}
			return moduleDx;
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void CheckAttrs(MethodDescriptor methodDx)
		{
			// Validates a method's Throws attributes. Every named type must load, must be covered
			// by the assembly's checked set, and must not come from a system assembly. Duplicates
			// and pairs related by inheritance get warnings. Nothing is stored here.
			object[] attributes = methodDx.ThrowsAttrs;
			if (attributes.Length == 0)
				return;

			//if programmar defined attribute incorrectly exit (error will be reported by attr)
			bool correct = true;
			// A global method reaches its assembly through its module, a class method through its
			// class's module.
			AsmDescriptor asmDx = (methodDx.IsGlobal)? methodDx.ModuleDx.AsmDx : methodDx.ClassDx.ModuleDx.AsmDx;
			// All attributes are loaded before any check, so one failing attribute makes the whole
			// method skip the checks that follow.
			foreach (ThrowsAttribute attr in attributes)
			{
				try
				{
					attr.LoadTypes(asmDx.Asm);
				}
				catch (CLRxLintTypeLoadError err)
				{
					correct = false;
					result.Add((byte) ResultCat.Error, asmDx.DisplayName, string.Format("Type load failed in 'throws' attribute for the method: {0}. {1}", Utils.GetMethodDesc(methodDx.Info), err.Message));
				}
			}
			if (!correct) 
				return;

			//create a complete list of all defined exception types for this method
			ArrayList allTypes = new ArrayList();
			for (int i = 0; i < attributes.Length; i++)
			{
				ThrowsAttribute attr = (ThrowsAttribute) attributes[i];
				for (int j = 0; j < attr.Count; j++)
				{
					allTypes.Add(attr[j]);	
				}
			}
			//do all semantic checks for 'throws' attributes; report to output
			for (int i = 0; i < allTypes.Count; i++)
			{
				// The system-assembly test here applies whether or not SkipSysAsms is set, unlike
				// the one in RttiAnalyses.
				Type aType = (Type) allTypes[i];
				//check that assembly has exception declared
				if (!asmDx.ContainsTypeOrSuperType(aType))
					result.Add((byte)ResultCat.Error, asmDx.DisplayName, string.Format("Exception type '{0}' is not declared in the assembly for method: {1}", aType.FullName, Utils.GetMethodDesc(methodDx.Info)));
				//check that assembly doesn't declare system exception
				else if (IsSystem(aType.Assembly.GetName().Name))
					result.Add((byte)ResultCat.Error, asmDx.DisplayName, string.Format("System exception '{0}' cannot be used in 'throws' attribute for method: {1}", aType.FullName, Utils.GetMethodDesc(methodDx.Info)));
				else
				{
					// Each pair is compared once, with j starting after i, and only from a type
					// that passed the two checks above. Example: declaring IOFailure and
					// FileFailure, where FileFailure derives from IOFailure, gives the 'Derived
					// exceptions' warning; declaring IOFailure twice gives the 'Double' warning.
					for (int j = i + 1; j < allTypes.Count; j++)
					{
						Type anotherType = (Type) allTypes[j];
						//check that two types are not the same
						if (aType.Equals(anotherType))
							result.Add((byte)ResultCat.Warning, asmDx.DisplayName, string.Format("Double exception type '{0}' declaration in method: {1}", anotherType.FullName, Utils.GetMethodDesc(methodDx.Info)));
						//check that types have not interitance relationship
						else if (aType.IsAssignableFrom(anotherType) || anotherType.IsAssignableFrom(aType))
								result.Add((byte)ResultCat.Warning, asmDx.DisplayName, string.Format("Derived exceptions '{0}' and '{1}' should not be used in declaration of method: {2}. Use supertype only.", aType, anotherType, Utils.GetMethodDesc(methodDx.Info)));
					}
				}
			}
		}

		//-------------------------------------------------------------------------------

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private Assembly LoadAssembly(string assembly)
		{
			//assembly has been already loaded
			AsmDescriptor asmDx = AsmCache.Get(assembly);
			// Turns a path or an assembly name into an Assembly, using the one already cached
			// under that name when there is one. A string containing a slash or backslash is tried
			// as a file first and as a name second; any other string is tried as a name first and
			// as a file second. IO, image-format and security failures that escape are wrapped in
			// CLRxLintError.
			if (asmDx != null)
				return asmDx.Asm;
			//load assembly
			try
			{
				if (assembly.IndexOf('\\') != -1 || assembly.IndexOf('/') != -1)
				{
					try //to load assembly from file
					{
						return Assembly.LoadFrom(assembly);
					}
					catch (IOException)
					{
						//the filename was not the path to the file, try to load by assembly name instead
						return Assembly.Load(assembly);
					}
				}
				try
				{
					// A name that Assembly.Load cannot resolve, such as a bare file name, gets a
					// second try as a file through LoadFrom. A failure in that second try reaches
					// the outer handlers.
					return Assembly.Load(assembly);
				}
				catch (BadImageFormatException)
				{
					//load module
					return Assembly.LoadFrom(assembly);
				}
				catch (IOException)
				{
					//load module
					return Assembly.LoadFrom(assembly);
				}
			}
			catch (IOException err)
			{
				// FileNotFoundException and FileLoadException derive from IOException, so they end
				// here too.
				throw new CLRxLintError("Specified assembly or one of its dependencies not found or cannot be loaded.", err);
			}
			catch (BadImageFormatException err)
			{
				throw new CLRxLintError("Specified file is not valid .NET assembly.", err);
			}
			catch (SecurityException err)
			{
				throw new CLRxLintError("Insufficient permission to load assembly.", err);
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private ClassDescriptor ProcessType(Type type, ModuleDescriptor moduleDx)
		{
			// A type name that appears twice in one module is fatal. Otherwise the declared
			// constructors and methods are collected, static and instance, public and non-public,
			// each validated by CheckAttrs. Within each group of same-named methods, methods that
			// Utils.IsDistinct cannot tell apart are then removed with a warning.
			if (moduleDx.ContainsClass(type.FullName))
				throw new CLRxLintError(string.Format("Type {0} defined twice in the module {1}.", type.FullName, moduleDx.Name));
			ClassDescriptor typeDx = new ClassDescriptor(moduleDx, new ClassNameDescriptor(moduleDx, type.FullName), type.IsInterface);

			try
			{
				//get constructors
				ConstructorInfo[] ctors = type.GetConstructors(BindingFlags.DeclaredOnly|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.Static|BindingFlags.Instance);
				if (ctors == null) //assertion - reflection failure - no permissions to reflect
					result.Add((byte)ResultCat.Warning, moduleDx.AsmDx.DisplayName, "Assembly denied reflection permission.");
				else 
				{
					foreach (ConstructorInfo ctor in ctors)
					{
						// Names starting with <reflectHelper> are left out here and in ParseMethod
						// alike, so such methods exist in neither pass.
						if (ctor.Name.StartsWith("<reflectHelper>")) continue;
						MethodDescriptor methodDx = new MethodDescriptor(typeDx, ctor);
						CheckAttrs(methodDx);
						typeDx.AddMethod(methodDx);
					}
				}

				//get methods
				MethodInfo[] methods = type.GetMethods(BindingFlags.DeclaredOnly|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.Static|BindingFlags.Instance);
				if (methods == null) //assertion - reflection failure - no permissions to reflect
					result.Add((byte)ResultCat.Warning, moduleDx.AsmDx.DisplayName, "Assembly denied reflection permission.");
				else
				{
					foreach (MethodInfo method in methods)
					{
						if (method.Name.StartsWith("<reflectHelper>")) continue;
						MethodDescriptor methodDx = new MethodDescriptor(typeDx, method);
						CheckAttrs(methodDx);
						typeDx.AddMethod(methodDx);
					}
				}
			}
			catch (SecurityException err)
			{
				throw new CLRxLintError("Insufficient permission for getting type: " + type.FullName, err);
			}

			//region processing methods for this type
			typeDx.MarkOverloadedMethods();
			{
				// matchList is shared across groups and cleared for each i. Unlike the
				// global-method version, i looks only forward (j > i), which is enough because
				// every indistinct pair is met from its earlier member. tail stops i before the
				// last element, which has nothing after it. After a removal the group is scanned
				// again from the start.
				ArrayList matchList = new ArrayList(2);
				foreach (ArrayList methodsWithSameName in typeDx.Methods.Values)
				{
					if (methodsWithSameName.Count <= 1) continue;
					bool removed = true;
					while (removed)
					{
						removed = false;
						int tail = methodsWithSameName.Count - 1;
						for (int i = 0; i < tail; i++) //exclude last index
						{
							matchList.Clear();
							for (int j = i + 1; j < methodsWithSameName.Count; j++)
							{
								if (!Utils.IsDistinct(((MethodDescriptor) methodsWithSameName[j]).Info, ((MethodDescriptor) methodsWithSameName[i]).Info)) 
								{
									matchList.Add(methodsWithSameName[j]);
								}
							}
							if (matchList.Count > 0)
							{
								result.Add((byte)ResultCat.Warning, moduleDx.AsmDx.DisplayName, string.Format("Method '{0}' has one or more overloaded methods which signatures differ only by custom modifiers. Such methods will be skipped.",  Utils.GetMethodDesc(((MethodDescriptor) methodsWithSameName[i]).Info)));
								methodsWithSameName.Remove(methodsWithSameName[i]);
								foreach (object obj in matchList) methodsWithSameName.Remove(obj);
								removed = true; //list size was decreased - try again
								break;
							}
						}
					}
				}
			}
			return typeDx;
		}

		//-------------------------------------------------------------------------------

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private LexToken GetNonNullTok(MsilLexer lexer, LexerStates state)
		{
			// Reads the next token in the given lexer state. If there is none, it fails with the
			// generic parse error.
			LexToken tok = lexer.NextToken(state);
			ILCheck(tok != null);
			return tok;
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private LexToken GetNullTok(MsilLexer lexer, LexerStates state)
		{
			// Returns null when the lexer yields no token in the given state. Callers treat null
			// as 'not present' and usually put back what they did read.
			return lexer.NextToken(state);
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private LexToken GetNonNullTok(MsilLexer lexer)
		{
			return GetNonNullTok(lexer, LexerStates.STATE_DEFAULT);
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void SkipClassAttrs(MsilLexer lexer)
		{
			// Consumes class attribute keywords that follow .class. The stop words, such as
			// extends, and any keyword outside the accepted set are put back and end the skip. A
			// null read also ends it.
			LexToken tok = null;
			while (true)
			{
				tok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
				if (tok == null) 
					return;
				switch (tok.TokId)
				{
					case TokIds.KW_ABSTRACT:
					case TokIds.KW_ANSI:
					case TokIds.KW_ASSEMBLY:
					case TokIds.KW_AUTO:
					case TokIds.KW_AUTOCHAR:
					case TokIds.KW_BEFOREFIELDINIT:
					case TokIds.KW_EXPLICIT:
						break;
					case TokIds.KW_EXTENDS:
					case TokIds.KW_EXTERN:
					case TokIds.KW_FALSE:
					case TokIds.KW_PRIVATESCOPE:
						lexer.PutBack(tok);
						return;
					case TokIds.KW_FAMANDASSEM:
					case TokIds.KW_FAMILY:
					case TokIds.KW_FAMORASSEM:
					case TokIds.KW_IMPORT:
					case TokIds.KW_INTERFACE:
						break;
					case TokIds.KW_NESTED:
					case TokIds.KW_PRIVATE:
					case TokIds.KW_PUBLIC:
					case TokIds.KW_RTSPECIALNAME:
					case TokIds.KW_SEALED:
					case TokIds.KW_SEQUENTIAL:
					case TokIds.KW_SERIALIZABLE:
					case TokIds.KW_SPECIALNAME:
					case TokIds.KW_UNICODE:
					case TokIds.KW_VALUE:
					case TokIds.KW_ENUM:
						break;
					default:
						lexer.PutBack(tok);
						return;
				}
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private string ParseId(MsilLexer lexer)
		{
			// A plain ID is returned as it is. Any other identifier token has its first and last
			// characters dropped, which removes the quotes that /QUOTEALLNAMES puts around names.
			LexToken tok = GetNonNullTok(lexer, LexerStates.STATE_ID);
			if (tok.TokId == TokIds.ID)
				return tok.Sval;
			else 
				return tok.Sval.Substring(1, tok.Sval.Length-2);
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private string ParseSlashedName(MsilLexer lexer, bool replaceWithPlus)
		{
			// Reads a dotted name followed by any number of nested names separated by '/'. With
			// replaceWithPlus the separator becomes '+', the nested-type form that Type.FullName
			// uses, so the result can be matched against reflection names. Example: Outer/Inner
			// becomes Outer+Inner.
			StringBuilder name = new StringBuilder();
			while (true)
			{
				name.Append(ParseName(lexer));
				LexToken tok = GetNullTok(lexer, LexerStates.STATE_CHAR_TERM);
				if (tok == null)
					return name.ToString();
				if (tok.Cval != '/')
				{
					lexer.PutBack(tok);
					return name.ToString();
				}
				name.Append((replaceWithPlus) ? '+' : '/');
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private bool LookupId(MsilLexer lexer)
		{
			// Peeks: reports whether an identifier comes next and leaves it in the stream.
			LexToken tok = GetNullTok(lexer, LexerStates.STATE_ID);
			if (tok != null)
			{
				lexer.PutBack(tok);
				return true;
			}
			return false;
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private string ParseName(MsilLexer lexer)
		{
			return GetNonNullTok(lexer, LexerStates.STATE_DOTTEDNAME).Sval;
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void ILCheck(bool condition)
		{
			// Every structural mismatch in the IL text becomes the same generic CLRxLintError.
			CLRxLintError.Ensure(condition, "Cannot parse assembly IL code.");
		}

		[Throws("Cyvora.CLRxLint.RecoverableParserError")]
		private int ParseMSILLabel(string label)
		{
			// Reads the characters after IL_ as a hexadecimal offset, most significant digit
			// first. i starts at the power of 16 of the first digit and drops by one per digit.
			// Example: IL_001a has length 7, so i starts at 3 and the value is (1 << 4) + (10 <<
			// 0), which is 26. Any character that is not a hex digit raises
			// RecoverableParserError.
			int msil = 0;
			int i = label.Length-LABEL_PREFIX.Length-1;
			for (int j = LABEL_PREFIX.Length; j < label.Length; j++)
			{
				char ch = label[j];
				if (ch >= '0' && ch <= '9')
				{
					msil += ((ch - '0') << (i*4));
				}
				else if (ch >= 'a' && ch <= 'f')
				{
					msil += ((ch - 'a' + 10) << (i*4));
				}
				else if (ch >= 'A' && ch <= 'F')
				{
					msil += ((ch - 'A' + 10) << (i*4));
				}
				else
				{
					throw new RecoverableParserError("Unrecognizable MSIL label: " + label);
				}
				--i;
			}
			return msil;
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void SkipPinvAttr(MsilLexer lexer)
		{
			// Consumes the calling-convention and character-set keywords allowed inside
			// pinvokeimpl(...). The first other token is put back.
			LexToken tok = null;
			while (true)
			{
				tok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
				if (tok == null) 
					return;
				switch (tok.TokId)
				{
					case TokIds.KW_ANSI:
					case TokIds.KW_AUTOCHAR: 
					case TokIds.KW_CDECL:
					case TokIds.KW_FASTCALL:
					case TokIds.KW_LASTERR:
					case TokIds.KW_NOMANGLE:
					case TokIds.KW_STDCALL:
					case TokIds.KW_THISCALL:
					case TokIds.KW_UNICODE:
					case TokIds.KW_WINAPI:
						break;
					default:
						lexer.PutBack(tok);
						return;
				}
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private bool LookupPinvAttr(MsilLexer lexer)
		{
			// Uses the same keyword set as SkipPinvAttr, but the token is put back before the
			// test, so nothing is consumed.
			LexToken tok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
			if (tok == null)
				return false;
			lexer.PutBack(tok);
			switch (tok.TokId)
			{
				case TokIds.KW_ANSI:
				case TokIds.KW_AUTOCHAR: 
				case TokIds.KW_CDECL:
				case TokIds.KW_FASTCALL:
				case TokIds.KW_LASTERR:
				case TokIds.KW_NOMANGLE:
				case TokIds.KW_STDCALL:
				case TokIds.KW_THISCALL:
				case TokIds.KW_UNICODE:
				case TokIds.KW_WINAPI:
					return true;
				default:
					return false;
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void SkipImplAttr(MsilLexer lexer)
		{
			// Consumes implementation attribute keywords written after a method signature, such as
			// cil managed, up to the first other token.
			LexToken tok = null;
			while (true)
			{
				tok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
				if (tok == null) 
					return;
				switch (tok.TokId)
				{
					case TokIds.KW_CIL:
					case TokIds.KW_FORWARDREF:
					case TokIds.KW_INTERNALCALL:
					case TokIds.KW_MANAGED:
					case TokIds.KW_NATIVE:
					case TokIds.KW_NOINLINING:
					case TokIds.KW_OPTIL:
					case TokIds.KW_PRESERVESIG:
					case TokIds.KW_RUNTIME:
					case TokIds.KW_SYNCHRONIZED:
					case TokIds.KW_UNMANAGED:
						break;
					default:
						lexer.PutBack(tok);
						return;
				}
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void SkipParamAttr(MsilLexer lexer)
		{
			// Consumes bracketed parameter attributes such as [in], [out], [opt] or an integer
			// index. A bracket holding anything else is a hard error. The first token that is not
			// an opening bracket is put back; a null read returns without putting anything back.
			LexToken tok = null;
			while (true)
			{
				tok = GetNullTok(lexer, LexerStates.STATE_CHAR_TERM);
				if (tok == null) 
					return;
				if (tok.TokId != (TokIds) '[') 
					break;
				tok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
				if (tok == null)
					throw new CLRxLintError("Invalid MSIL parameter attribute.");
				switch (tok.TokId)
				{
					case TokIds.KW_IN:
					case TokIds.KW_OPT:
					case TokIds.KW_OUT:
					case TokIds.INT:
						break;
					default:
						throw new CLRxLintError("Invalid MSIL parameter attribute.");
				}
				ILCharTermCheck(lexer, ']');
			}
			lexer.PutBack(tok);
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void ILCharTermCheck(MsilLexer lexer, int ch)
		{
			// Character terminals use their character code as TokId, so the cast to short is
			// compared with ch directly.
			ILCheck((short) GetNonNullTok(lexer, LexerStates.STATE_CHAR_TERM).TokId == ch);
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private string ParseCompQString(MsilLexer lexer)
		{
			// Reads one or more quoted strings joined by '+', drops each string's quotes and
			// concatenates them. Example: "ab" + "cd" yields abcd. The token that ends the chain
			// is read in the default state and put back.
			StringBuilder str = new StringBuilder();
			LexToken tok = GetNonNullTok(lexer, LexerStates.STATE_QSTRING);
			str.Append(tok.Sval.Substring(1, tok.Sval.Length-2));
			while (true)
			{
				tok = GetNonNullTok(lexer);
				if (tok.TokId != (TokIds) '+') break;
				tok = GetNonNullTok(lexer, LexerStates.STATE_QSTRING);
				str.Append(tok.Sval.Substring(1, tok.Sval.Length-2));
			}
			lexer.PutBack(tok);
			return str.ToString();
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private bool LookupCompQString(MsilLexer lexer)
		{
			// Peeks whether a quoted string comes next, without consuming it.
			LexToken tok = GetNullTok(lexer, LexerStates.STATE_QSTRING);
			if (tok == null)
				return false;
			lexer.PutBack(tok);
			return true;
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void SkipUntilBracket(int bracket, MsilLexer lexer)
		{
			// Skips tokens until the count of the given bracket minus its opposite reaches one.
			// With '{' it stops just after the next opening brace. With '}' it assumes a brace is
			// already open and stops after the brace that closes it, with nested pairs cancelling
			// on the way. The pair '{' then '}' therefore skips a whole declaration and its body.
			// Running out of tokens raises the generic parse error.
			Assertion.PreCondition(bracket == '}' || bracket == '{');
			int opBracket = (bracket == '}') ? '{' : '}';

			int count = 0;
			while (count != 1)
			{
				LexToken tok = GetNonNullTok(lexer);
				if ((short) tok.TokId == opBracket)
					count--;
				else if ((short) tok.TokId == bracket)
					count++;
			}
		}

		[Throws(typeof(CLRxLintError))]
		private TypeDescriptor ParseType(MsilLexer lexer, ModuleDescriptor moduleDx)
		{
			// Parses one IL type: a base type chosen by its leading keyword, then any number of
			// suffixes (&, *, pinned, modreq, modopt and array brackets), each wrapping the type
			// built so far. Example: int32[]& becomes REFERENCE(ARRAY(INT32)) with Dims 1. Generic
			// parameters and method pointers raise RecoverableParserError; unknown keywords raise
			// CLRxLintError.
			LexToken tok = GetNonNullTok(lexer);
			TypeDescriptor type = null;
			if (tok.TokId == (TokIds) '!')
				throw new RecoverableParserError("'!' <int32> MSIL type is not supported yet.");
			switch (tok.TokId)
			{
				case TokIds.KW_BOOL:
					type = new TypeDescriptor(TypeIds.BOOL);
					break;
				case TokIds.KW_CHAR:
					type = new TypeDescriptor(TypeIds.CHAR);
					break;
				case TokIds.KW_CLASS:
					type = new TypeDescriptor(TypeIds.CLASS, ParseClassName(lexer, moduleDx));
					break;
				case TokIds.KW_INT16:
					type = new TypeDescriptor(TypeIds.INT16);
					break;
				case TokIds.KW_INT64:
					type = new TypeDescriptor(TypeIds.INT64);
					break;
				case TokIds.KW_FLOAT64:
					type = new TypeDescriptor(TypeIds.FLOAT64);
					break;
				case TokIds.KW_FLOAT32:
					type = new TypeDescriptor(TypeIds.FLOAT32);
					break;
				case TokIds.KW_INT8:
					type = new TypeDescriptor(TypeIds.INT8);
					break;
				case TokIds.KW_INT32:
					type = new TypeDescriptor(TypeIds.INT32);
					break;
				case TokIds.KW_METHOD:
					throw new RecoverableParserError("Method pointers are not supported in this version.");
				case TokIds.KW_NATIVE:
				{
					tok = GetNonNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
					switch (tok.TokId)
					{
						case TokIds.KW_INT:
							type = new TypeDescriptor(TypeIds.NINT);
							break;
						case TokIds.KW_FLOAT:
							type = new TypeDescriptor(TypeIds.NFLOAT);
							break;
						case TokIds.KW_UNSIGNED:
						{
							tok = GetNonNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
							if (tok.TokId == TokIds.KW_INT) 
							{
								type = new TypeDescriptor(TypeIds.NUINT);
								break;
							}
							throw new CLRxLintError("Unvalid unsingned native type.");
						}
						default:
							throw new CLRxLintError("Unvalid native type.");
					}
					break;
				}
				case TokIds.KW_OBJECT:
					type = new TypeDescriptor(TypeIds.OBJECT);
					break;
				case TokIds.KW_TYPEDREF:
					type = new TypeDescriptor(TypeIds.TYPEDREF);
					break;
				case TokIds.KW_VOID:
					type = new TypeDescriptor(TypeIds.VOID);
					break;
				case TokIds.KW_STRING:
					type = new TypeDescriptor(TypeIds.STRING);
					break;
				case TokIds.KW_VALUETYPE:
					type = new TypeDescriptor(TypeIds.VALUETYPE, ParseClassName(lexer, moduleDx));
					break;
				case TokIds.KW_VALUE: 
				{
					// The keyword value must be followed by class, the two-word spelling of
					// valuetype.
					ILCheck(GetNonNullTok(lexer, LexerStates.STATE_RESERVED_WORD).TokId == TokIds.KW_CLASS);
					type = new TypeDescriptor(TypeIds.VALUE_CLASS, ParseClassName(lexer, moduleDx));
					break;
				}
				case TokIds.KW_UNSIGNED:
				{
					tok = GetNonNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
					switch (tok.TokId)
					{
						case TokIds.KW_INT8:
							type = new TypeDescriptor(TypeIds.UINT8);
							break;
						case TokIds.KW_INT16:
							type = new TypeDescriptor(TypeIds.UINT16);
							break;
						case TokIds.KW_INT64:
							type = new TypeDescriptor(TypeIds.UINT64);
							break;
						case TokIds.KW_INT32:
							type = new TypeDescriptor(TypeIds.UINT32);
							break;
						default:
							throw new CLRxLintError("Unvalid unsigned type.");
					}
					break;
				}
				default: 
					throw new CLRxLintError("Invalid MSIL type.");
			}
			while (true)
			{
				tok = GetNonNullTok(lexer);
				switch (tok.TokId)
				{
					case (TokIds) '&': 
						type = new TypeDescriptor(TypeIds.REFERENCE, type);
						break;
					case (TokIds) '*': 
						type = new TypeDescriptor(TypeIds.POINTER, type);
						break;
					case TokIds.KW_PINNED: 
						type = new TypeDescriptor(TypeIds.PINNED, type);
						break;
					// The modifier's class name in parentheses is read and dropped. Only the
					// MODREQ or MODOPT wrapper records that a modifier was there.
					case TokIds.KW_MODREQ:
						SkipClassNameInBrackets(lexer, moduleDx);
						type = new TypeDescriptor(TypeIds.MODREQ, type);
						break;
					case TokIds.KW_MODOPT:
						SkipClassNameInBrackets(lexer, moduleDx);
						type = new TypeDescriptor(TypeIds.MODOPT, type);
						break;
					//we do not support other array forms
					case (TokIds) '[':
					{
						// '[' counts as an array suffix only when a bound, an ellipsis or ']'
						// follows it. Any other '[' is put back and ends the type, leaving it for
						// whatever follows.
						if (LookupBounds(lexer))
						{
							int dims = ParseBounds(lexer);
							ILCharTermCheck(lexer, ']');
							type = new TypeDescriptor(TypeIds.ARRAY, type);
							type.Dims = dims;
							break;
						}
						lexer.PutBack(tok);
						return type;
					}
					default:
						lexer.PutBack(tok);
						return type;
				}
			}

		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private bool LookupBounds(MsilLexer lexer)
		{
			// Peeks whether an array bound or a closing bracket follows, without consuming it.
			LexToken tok = GetNonNullTok(lexer);
			lexer.PutBack(tok);
			return (tok.TokId == TokIds.INT || tok.TokId == TokIds.ELLIPSIS || tok.TokId == (TokIds) ']');
		}

		//returns number of dimensions
		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private int ParseBounds(MsilLexer lexer)
		{
			// Counts comma-separated bounds. Example: [0...,0...] gives 2. [] gives 1, because the
			// first SkipBound puts the ']' back and a dimension is still counted.
			int dims = 0;
			while (true)
			{
				SkipBound(lexer);
				dims++;
				LexToken tok = GetNullTok(lexer, LexerStates.STATE_CHAR_TERM);
				if (tok != null) 
				{
					if (tok.TokId == (TokIds) ',') continue;
					lexer.PutBack(tok);
				}
				break;
			}
			return dims;
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void SkipBound(MsilLexer lexer)
		{
			//bound ::= [ {INT32 ...} | ... ]
			LexToken tok = GetNonNullTok(lexer);
			// Consumes one bound: an integer, optionally followed by ... and an upper bound, or a
			// lone .... Anything else is left for the caller.
			switch (tok.TokId)
			{
				case TokIds.INT:
					tok = GetNonNullTok(lexer);
					if (tok.TokId == TokIds.ELLIPSIS)
					{
						//get negative int
						GetNullTok(lexer, LexerStates.STATE_INT);
						return;
					}
					lexer.PutBack(tok);
					return;
				default:
					lexer.PutBack(tok);
					return;
				case TokIds.ELLIPSIS:
					return;
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void SkipClassNameInBrackets(MsilLexer lexer, ModuleDescriptor moduleDx)
		{
			// Reads '(' class ')' as used by modreq and modopt. The name is parsed only to move
			// past it.
			ILCharTermCheck(lexer, '(');
			ParseClassName(lexer, moduleDx);
			ILCharTermCheck(lexer, ')');
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private ClassNameDescriptor ParseClassName(MsilLexer lexer, ModuleDescriptor moduleDx)
		{
			// Handles three forms. A bare name is a class of the current module. [.module m]Name
			// refers to another module of the same assembly and is resolved if reflection found
			// that module. [asm]Name is looked up in AsmCache by assembly and class name; if it is
			// not found, the descriptor keeps the names unresolved.
			LexToken tok = GetNullTok(lexer, LexerStates.STATE_ID);
			if (tok != null)
			{
				lexer.PutBack(tok);
				//asm file is compiled to the same module
				return new ClassNameDescriptor(moduleDx, ParseSlashedName(lexer, true));
			}
			else
			{
				ILCharTermCheck(lexer, '[');
				tok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
				if (tok != null)
				{
					if (tok.TokId == TokIds.DIR_MODULE)
					{
						string location = ParseName(lexer);
						ILCharTermCheck(lexer, ']');
						ModuleDescriptor locationDx = moduleDx.AsmDx.FindModule(location); //needs RTTI analysis to perform (disassembled file holds only module names)
						if (locationDx != null)
							return new ClassNameDescriptor(locationDx, ParseSlashedName(lexer, true));
						else
							return new ClassNameDescriptor(moduleDx.AsmDx.DisplayName, location, ParseSlashedName(lexer, true));
					}
					else
						lexer.PutBack(tok);
				}
				string asmName = ParseName(lexer);
				ILCharTermCheck(lexer, ']');
				//asm will be loaded from refs by weak name
				//if never loaded couse of multiple refs with different versions - try to load RTTI analysed asm
				string className = ParseSlashedName(lexer, true);
				ModuleDescriptor targetModuleDx = AsmCache.FindModule(asmName, className);
				return (targetModuleDx != null) ? 
					new ClassNameDescriptor(targetModuleDx, className) : new ClassNameDescriptor(asmName, null, className);
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void ParseClass(string prefix, MsilLexer lexer, bool nested, ModuleDescriptor moduleDx)
		{
			// The label is built like Type.FullName. A top-level class takes its dotted name, a
			// class in a namespace block gets namespace.name, and a nested class gets Outer+Inner.
			// The label then finds the descriptor that reflection made, and classes without one
			// are skipped as a whole.
			SkipClassAttrs(lexer);
			string label = null;
			if (prefix.Length == 0)
				label = ParseName(lexer);
			else
				label = prefix + ((nested) ? '+' : '.') + ParseId(lexer); //for nested class have '+'

			//find type descriptor for current class
			ClassDescriptor currClassDx = moduleDx.GetClassDx(label);
			if (currClassDx == null)
			{
				if (opts.LowLevelWarns && !unfoundClasses.Contains(label)) 
				{
					result.Add((byte)ResultCat.Warning, moduleDx.AsmDx.DisplayName, string.Format("Disassembled class '{0}' was not found during RTTI phase and will be skipped.", label));
					unfoundClasses.Add(label);
				}
				// The header and body are skipped together, from the next '{' to the '}' that
				// matches it.
				SkipUntilBracket('{', lexer);
				SkipUntilBracket('}', lexer);
				return;
			}

			//extended classes and implemented interfaces are skipped too
			LexToken tok = GetNonNullTok(lexer);
			if (tok.TokId == TokIds.KW_EXTENDS)
			{
				ParseClassName(lexer, moduleDx);
				tok = GetNonNullTok(lexer);
			}
			if (tok.TokId == TokIds.KW_IMPLEMENTS)
			{
				do
				{
					ParseClassName(lexer, moduleDx);
					tok = GetNonNullTok(lexer);
				}
				while (tok.TokId == (TokIds) ',');
			}

			ILCheck(tok.TokId == (TokIds) '{');
			// Brace depth inside the class body. Tokens other than braces, nested classes and
			// methods, such as fields, properties and attributes, are passed over one at a time.
			int count = 1;
			while (true)
			{
				tok = GetNonNullTok(lexer);
				if (tok.TokId == (TokIds) '{')
					count++;
				else if (tok.TokId == (TokIds) '}')
				{
					if (--count == 0) break;
				}
				//nested classes
				else if (tok.TokId == TokIds.DIR_CLASS)
					ParseClass(label, lexer, true, moduleDx);
				else if (tok.TokId == TokIds.DIR_METHOD)
					ParseMethod(lexer, currClassDx);
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void ParseMethod(MsilLexer lexer, CLRxLintDescriptor dx)
		{
			// Parses a .method header: attributes, calling convention, return type, an optional
			// marshal clause and the name. The descriptor is then looked up by name among the
			// module's global methods or the class's same-name list. A method that is not
			// overloaded is taken at once and its signature skipped; an overloaded one has its
			// signature parsed and matched. Header errors and unknown methods skip the whole
			// method.
			SkipMethodAttr(lexer);
			//guess type (global or class)
			SkipCallConv(lexer);
			SkipParamAttr(lexer);
			// A method with the module as container is global.
			bool global = (dx is ModuleDescriptor);
			ModuleDescriptor moduleDx = (global) ? (ModuleDescriptor) dx : ((ClassDescriptor) dx).ModuleDx;
			TypeDescriptor retType = null;
			try
			{
				retType = ParseType(lexer, moduleDx);
			}
			catch (CLRxLintError err)
			{
				if (global)
					result.Add((byte)ResultCat.Error, moduleDx.AsmDx.DisplayName, string.Format("Error occurred parsing global method declaration in module '{0}'. {1}", moduleDx.Name, err.Message));
				else
					result.Add((byte)ResultCat.Error, moduleDx.AsmDx.DisplayName, string.Format("Error occurred parsing method declaration in class '{0}'. {1}", ((ClassDescriptor) dx).ClassNameDx.ClassName, err.Message));
				// The lexer is still in the header, so '{' is skipped to reach the body and '}' to
				// skip the body itself.
				SkipUntilBracket('{', lexer);
				SkipUntilBracket('}', lexer);
				return;
			}
			Assertion.Invariant(retType != null);
			LexToken tok = GetNonNullTok(lexer);
			if (tok.TokId == TokIds.KW_MARSHAL)
			{
				ILCharTermCheck(lexer, '(');
				SkipNativeType(lexer);
				ILCharTermCheck(lexer, ')');
			}
			else
			{
				lexer.PutBack(tok);
			}
			string methodName = ParseMethodName(lexer);
			//omit reflection helper methods
			if (methodName.StartsWith("<reflectHelper>"))
			{
				SkipUntilBracket('{', lexer);
				SkipUntilBracket('}', lexer);
				return;
			}
			MethodDescriptor methodDx = null;
			SignatureDescriptor sigDx = null;

			//find method descriptor for current method
			if (global)
			{
				// Only the first global method with a matching name leads the lookup. The break
				// below ends the search whether or not matching succeeded.
				foreach (MethodDescriptor method in moduleDx.Globals)
				{
					if (!method.Name.Equals(methodName)) 
						continue;
					//not mangled
					if (!method.IsOverloaded)
					{
						methodDx = method;
						//also skip signature
						SkipUntilBracket('{', lexer);
					}
					else
					{
						try
						{
							sigDx = ParseSignature(lexer, moduleDx);
						}
						catch (CLRxLintError err)
						{
							result.Add((byte)ResultCat.Error, moduleDx.AsmDx.DisplayName, string.Format("Error occurred parsing global method signature in module '{0}'. {1}", moduleDx.Name, err.Message));
							SkipUntilBracket('{', lexer);
							SkipUntilBracket('}', lexer);
							return;
						}
						Assertion.Invariant(sigDx != null);
						// Implementation attributes come after the signature, then the opening
						// brace. The brace is consumed here, so only '}' needs skipping on
						// failure.
						SkipImplAttr(lexer);
						ILCharTermCheck(lexer, '{');
						methodDx = MatchMethodSignature(methodName, moduleDx.Globals, sigDx);
						if (methodDx == null) //matching failed (for example protected member overload lookup)
						{
							result.Add((byte)ResultCat.Warning, moduleDx.AsmDx.DisplayName, string.Format("Method '{0}' cannot be processed and will be skipped.",  Utils.GetMethodDesc(null, methodName, sigDx)));
							SkipUntilBracket('}', lexer);
							return;
						}
					}
					break;
				}
			}
			//class method
			else
			{
				//'ctors are not overloaded; method overloading is rare case; dispatch ase for at least 2 occurences
				ArrayList methodsWithSameName = ((ClassDescriptor) dx).GetMethodsList(methodName);
				//the same as 'if (method.Name.Equals(methodName)))' in the loop down
				if (methodsWithSameName != null && methodsWithSameName.Count > 0) //methodsWithSameName.Count can be 0 if all methods signatures are mangled because of custom attr modifiers
				{
					if (methodsWithSameName.Count == 1 && !((MethodDescriptor) methodsWithSameName[0]).IsOverloaded)
					{
						methodDx = (MethodDescriptor) methodsWithSameName[0];
						//also skip signature
						SkipUntilBracket('{', lexer);
						
					}
					else //two occurences 
					{
						try
						{
							sigDx = ParseSignature(lexer, moduleDx);
							Assertion.Invariant(sigDx != null);
							SkipImplAttr(lexer);
							ILCharTermCheck(lexer, '{');
							methodDx = MatchMethodSignature(methodName, methodsWithSameName, sigDx);
							if (methodDx == null) //matching failed (for example protected member overload lookup)
							{
								result.Add((byte)ResultCat.Warning, moduleDx.AsmDx.DisplayName, string.Format("Method '{0}' cannot be processed and will be skipped.", Utils.GetMethodDesc(((ClassDescriptor) dx).ClassNameDx.ClassName, methodName, sigDx)));
								SkipUntilBracket('}', lexer);
								return;
							}
							Assertion.Invariant(methodDx.IsOverloaded);
						}
						catch (CLRxLintError err)
						{
							result.Add((byte)ResultCat.Error, moduleDx.AsmDx.DisplayName, string.Format("Error occurred parsing method signature in class '{0}'. {1}", ((ClassDescriptor) dx).ClassNameDx.ClassName, err.Message));
							SkipUntilBracket('{', lexer);
							SkipUntilBracket('}', lexer);
							return;
						}
					}
				}
			}

			// Reached when no global method had the name, or the class has no remaining method of
			// that name.
			if (methodDx == null)
			{
				if (opts.LowLevelWarns) 
				{
					if (global)
						result.Add((byte)ResultCat.Warning, moduleDx.AsmDx.DisplayName, string.Format("Disassembled global method '{0}' was not found during RTTI phase and will be skipped.", Utils.GetMethodDesc(null, methodName, sigDx)));
					else
						result.Add((byte)ResultCat.Warning, moduleDx.AsmDx.DisplayName, string.Format("Disassembled method '{0}' was not found during RTTI phase and will be skipped.", Utils.GetMethodDesc(((ClassDescriptor) dx).ClassNameDx.ClassName, methodName, sigDx)));
				}
				SkipUntilBracket('{', lexer);
				SkipUntilBracket('}', lexer);
				return;
			}
			
			// Each method body is parsed once; a second .method for the same descriptor would
			// break this invariant.
			Assertion.Invariant(methodDx.State == MethodState.RTTI_OK, string.Format("Method '{0}' is in wrong state: {1}", Utils.GetMethodDesc(methodDx.Info), methodDx.State));
			try
			{
				methodDx.BodyDx = ParseMethodBody(lexer, methodDx);
			}
			catch (CLRxLintError err)
			{
				if (global)
					result.Add((byte)ResultCat.Warning, moduleDx.AsmDx.DisplayName, string.Format("Cannot parse body of the global method '{0}'. {1}", Utils.GetMethodDesc(methodDx.Info), err.Message));
				else 
					result.Add((byte)ResultCat.Warning, moduleDx.AsmDx.DisplayName, string.Format("Cannot parse body of the method '{0}'. {2}", Utils.GetMethodDesc(methodDx.Info), ((ClassDescriptor) dx).ClassNameDx.ClassName, err.Message));
				// Both lookup paths consumed the opening brace, so skipping to the matching '}'
				// ends the method, even from partway through the body.
				SkipUntilBracket('}', lexer);
			}
			// ParseMethodBody returns null when a call target could not be matched. The method
			// then becomes MSIL_FAILED, which AnalyzeMethod turns into DONE_FAILED for it and for
			// every caller that reaches it.
			methodDx.State = (methodDx.BodyDx != null) ? MethodState.MSIL_OK : MethodState.MSIL_FAILED;
		}

		//assuming we are parsing generic or array type
		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private bool LookupTypeSpecDecl(MsilLexer lexer)
		{
			// Looks ahead to tell whether a call target has a Type:: prefix. Tokens are buffered
			// until '(' or '::' and put back in reverse order, so they are read again in their
			// original order. The result is true when '::' comes first. Example:
			// [asm]Ns.Type::Run( gives true; Run( gives false.
			ArrayList buffer = new ArrayList(3);
			LexToken tok = null;
			do
			{
				buffer.Add(tok = GetNonNullTok(lexer));
			}
			while (tok.TokId != (TokIds) '(' && tok.TokId != TokIds.COLON2);
			bool coloncolon = tok.TokId == TokIds.COLON2;
			for (int i = buffer.Count-1; i >= 0; i--)
				lexer.PutBack((LexToken) buffer[i]);
			return coloncolon;
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private CLRxLintDescriptor ParseTypeSpec(MsilLexer lexer, MethodDescriptor methodDx)
		{
			// Returns the container in which a call target is looked up: a ModuleDescriptor for
			// global methods, a ClassDescriptor for class methods, or null when the target cannot
			// be placed, in which case the caller records nothing. Without a prefix the target is
			// in the calling method's own class, or in its module for a global method.
			ModuleDescriptor moduleDx = methodDx.ModuleDx;
			if (!LookupTypeSpecDecl(lexer))
				return (methodDx.IsGlobal) ? 
					(CLRxLintDescriptor) moduleDx /*globals are skipped*/: methodDx.ClassDx;

			LexToken tok = GetNonNullTok(lexer);
			if (tok.TokId == (TokIds) '[')
			{
				tok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
				if (tok == null)
				{
					string asmName = ParseName(lexer);
					ILCheck(GetNonNullTok(lexer, LexerStates.STATE_CHAR_TERM).TokId == (TokIds) ']');
					tok = GetNonNullTok(lexer);
					// [asm]::name targets a global method of another assembly, for which null is
					// returned.
					if (tok.TokId == TokIds.COLON2) //found :: - library or ::method external call
					{
						AsmCache.Get(asmName);
						return null;
					}
					else
					{
						lexer.PutBack(tok);
						string className = ParseSlashedName(lexer, true);
						ILCheck(GetNonNullTok(lexer).TokId == TokIds.COLON2);
						return FindClassDx(asmName, className);
					}
				}
				else
				{
					ILCheck(tok.TokId == TokIds.DIR_MODULE);
					string name = ParseName(lexer);
					ILCheck(GetNonNullTok(lexer, LexerStates.STATE_CHAR_TERM).TokId == (TokIds) ']');
					tok = GetNonNullTok(lexer);
					// [.module m]:: names a global method of another module of the same assembly,
					// looked up through the assembly's indexer.
					if (tok.TokId == TokIds.COLON2)
						return methodDx.ModuleDx.AsmDx[name];
					else
					{
						lexer.PutBack(tok);
						string className = ParseSlashedName(lexer, true);
						ILCheck(GetNonNullTok(lexer).TokId == TokIds.COLON2);
						return FindClassDx(methodDx.ModuleDx.AsmDx.FullName, className);
					}
				}
			}
			else
			{
				//skip type::
				lexer.PutBack(tok);
				// A prefix that starts like a type, such as class [asm]Name, is parsed as a type.
				// Only a simple type yields a class to look in.
				if (LookupType(lexer))
				{
					TypeDescriptor typeDx = ParseType(lexer, moduleDx);
					ILCheck(GetNonNullTok(lexer).TokId == TokIds.COLON2);
					if (!typeDx.IsSimpleType) return null;
					ClassNameDescriptor classNameDx = typeDx.UnresolvedClassNameDx;
					return FindClassDx(classNameDx.QualifAsmName, classNameDx.ClassName);
				}
				else
				{
					// A bare prefix names a class of the calling method's module. The result is
					// null if reflection did not find that class.
					ClassDescriptor classDx = moduleDx.GetClassDx(ParseSlashedName(lexer, true));
					ILCheck(GetNonNullTok(lexer).TokId == TokIds.COLON2);
					return classDx;
				}
			}
		}

		private ClassDescriptor FindClassDx(string asmName, string className)
		{
			// Finds a class through the module that AsmCache holds for the assembly and class
			// name. Returns null when either one is missing.
			ModuleDescriptor moduleDx = AsmCache.FindModule(asmName, className);
			if (moduleDx != null)
				return moduleDx.GetClassDx(className);
			return null;
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private bool LookupType(MsilLexer lexer)
		{
			//primitive types
			LexToken tok = GetNonNullTok(lexer);
			// Peeks whether the next token starts a type: '!' or a type keyword. The token is put
			// back first, so nothing is consumed.
			lexer.PutBack(tok);
			if (tok.TokId == (TokIds) '!')
				return true;
			switch (tok.TokId) 
			{
				//native types
				case TokIds.KW_BOOL:
				case TokIds.KW_CHAR:
				case TokIds.KW_INT16:
				case TokIds.KW_INT64:
				case TokIds.KW_FLOAT64:
				case TokIds.KW_FLOAT32:
				case TokIds.KW_INT8:
				case TokIds.KW_INT32:
				case TokIds.KW_VOID:
					return true;
				//other types
				case TokIds.KW_CLASS:
					return true;
				case TokIds.KW_METHOD:
					return true;
				case TokIds.KW_NATIVE:
					return true;
				case TokIds.KW_OBJECT:
					return true;
				case TokIds.KW_TYPEDREF:
					return true;
				case TokIds.KW_STRING:
					return true;
				case TokIds.KW_VALUETYPE:
					return true;
				case TokIds.KW_VALUE:
					return true;
				case TokIds.KW_UNSIGNED:
					return true;
				default:
					return false;
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private MethodBodyDescriptor ParseMethodBody(MsilLexer lexer, MethodDescriptor methodDx)
		{
			// Reads a method body as a flat token stream up to the first '}'. It records only what
			// AnalyzeMethod needs: call, callvirt, newobj and jmp with a resolved target, rethrow,
			// a throw right after a recorded newobj, and the exception clauses. .line directives
			// update the shared source position. Returns null, after skipping the rest of the
			// body, when a call target cannot be matched.
			MethodBodyDescriptor bodyDx = new MethodBodyDescriptor(methodDx);
			// The most recent opcode from the long list near the end of the loop, whether or not
			// it was recorded. It stays INSTR_INVALID until such an opcode is seen.
			TokIds lastInstrId = TokIds.INSTR_INVALID;
			for (LexToken tok = GetNonNullTok(lexer); tok.TokId != (TokIds) '}'; tok = GetNonNullTok(lexer))
			{
				//symbol debug
				switch (tok.TokId)
				{
					// Accepted forms are .line n and .line n:col, each optionally followed by a
					// quoted file name; /LINENUM makes ildasm emit these.
					case TokIds.DIR_LINE:
					{
						try
						{
							currSrcInfoDx.Line = int.Parse(GetNonNullTok(lexer, LexerStates.STATE_INT).Sval);
							tok = GetNullTok(lexer, LexerStates.STATE_CHAR_TERM);
							if (tok != null) 
							{
								if (tok.TokId == (TokIds) ':')
									currSrcInfoDx.Col = int.Parse(GetNonNullTok(lexer, LexerStates.STATE_INT).Sval);
								else
									lexer.PutBack(tok);
							}
						}
							catch (FormatException)
						{
							// A malformed number only gives a warning; the position keeps whatever
							// values it already had.
							result.Add((byte)ResultCat.Warning, methodDx.ModuleDx.AsmDx.DisplayName, 
								string.Format("Symbol information is invalid.", methodDx.Info.Name));
						}

						//read file name
						tok = GetNullTok(lexer, LexerStates.STATE_SQSTRING);
						if (tok != null) 
						{
							// The quotes are dropped. If the module's SrcExt is still '*', it
							// takes the extension of the first file named. Example: a file named
							// Foo.cs gives cs.
							currSrcInfoDx.FileName = tok.Sval.Substring(1, tok.Sval.Length-2);
							//if extension is not defined, remember it for this module
							if (methodDx.ModuleDx.SrcExt.Equals("*"))
							{
								int i = currSrcInfoDx.FileName.LastIndexOf('.');
								if (i != -1)
									methodDx.ModuleDx.SrcExt = currSrcInfoDx.FileName.Substring(i+1);
							}
						}
						// The method's own position is the first position defined inside its body.
						if (methodDx.SrcInfoDx == null && currSrcInfoDx.IsDefined)
							methodDx.SrcInfoDx = new SourceInfoDescriptor(currSrcInfoDx);
						break;
					}
					case TokIds.ID:
					{
						// Instructions are found through their labels. An ID starting with IL_ and
						// followed by ':' is a label, and the token after it is either the opcode
						// or a .try clause.
						if (!tok.Sval.StartsWith(LABEL_PREFIX))
							break;
						//check that it's a laber
						LexToken nextTok = GetNonNullTok(lexer, LexerStates.STATE_CHAR_TERM);
						if (nextTok.Cval != ':')
						{
							lexer.PutBack(nextTok);
							break;
						}
						//here it's a label
						int msilLabel = ParseMSILLabel(tok.Sval);
							
						LexToken prevTok = GetNonNullTok(lexer);
						//check every instruction for .try (this can be preceded by another .try)
						if (prevTok.TokId == TokIds.DIR_TRY)
						{
							// Each clause reads IL_a to IL_b, then catch Class, finally, fault or
							// filter Name, then handler IL_c to IL_d. Consecutive clauses are read
							// in one go, and the token after the last one is put back.
							do
							{
								int tryBegin, tryEnd;
								ParseSehScopeDecl(lexer, out tryBegin, out tryEnd);
								SEHDescriptor sehDx = null;
								nextTok = GetNonNullTok(lexer);
								switch (nextTok.TokId)
								{
									case TokIds.KW_CATCH:
									{
										ClassNameDescriptor exClassNameDx = ParseClassName(lexer, methodDx.ModuleDx);
										ILCheck(GetNonNullTok(lexer).TokId == TokIds.KW_HANDLER);
										int handlerBegin, handlerEnd;
										ParseSehScopeDecl(lexer, out handlerBegin, out handlerEnd);
										// A catch clause keeps the class name that IsThrowableAt
										// and the unused-catch check later load.
										sehDx = new SEHDescriptor(SEHTypes.CATCH_TYPE, tryBegin, tryEnd, handlerBegin, handlerEnd);
										sehDx.ClassNameDx = exClassNameDx;
										if (currSrcInfoDx.IsDefined)
											sehDx.SrcInfoDx = new SourceInfoDescriptor(currSrcInfoDx);
										bodyDx.AddSEH(sehDx);
										break;
									}
									case TokIds.KW_FINALLY:
									case TokIds.KW_FAULT:
									{
										ILCheck(GetNonNullTok(lexer).TokId == TokIds.KW_HANDLER);
										int handlerBegin, handlerEnd;
										ParseSehScopeDecl(lexer, out handlerBegin, out handlerEnd);
										sehDx = new SEHDescriptor((nextTok.TokId == TokIds.KW_FINALLY) ? 
											SEHTypes.FINALLY_TYPE : SEHTypes.FAULT_TYPE, 
											tryBegin, tryEnd, handlerBegin, handlerEnd);
										if (currSrcInfoDx.IsDefined)
											sehDx.SrcInfoDx = new SourceInfoDescriptor(currSrcInfoDx);
										bodyDx.AddSEH(sehDx);
										break;
									}
									case TokIds.KW_FILTER:
									{
										//skip filter name (here considered as user type - not supported)
										ParseId(lexer);
										// The filter label is read and dropped. Filter clauses
										// never catch in IsThrowableAt.
										ILCheck(GetNonNullTok(lexer).TokId == TokIds.KW_HANDLER);
										int handlerBegin, handlerEnd;
										ParseSehScopeDecl(lexer, out handlerBegin, out handlerEnd);
										sehDx = new SEHDescriptor(SEHTypes.FILTER_TYPE, tryBegin, tryEnd, handlerBegin, handlerEnd);
										if (currSrcInfoDx.IsDefined)
											sehDx.SrcInfoDx = new SourceInfoDescriptor(currSrcInfoDx);
										bodyDx.AddSEH(sehDx);
										break;
									}
									default: throw new Assertion("Invalid '.try' instruction: " + nextTok.TokId);
								}
								prevTok = GetNonNullTok(lexer);
							}
							while (prevTok.TokId == TokIds.DIR_TRY);
							lexer.PutBack(prevTok);
						}
						else
						{
							//check call instructions, skip not used
							switch (prevTok.TokId)
							{
								// For call-like opcodes the operand is read in order: calling
								// convention, return type, optional Type:: prefix, name and
								// signature.
								case TokIds.INSTR_CALL:
								case TokIds.INSTR_CALLVIRT:
								case TokIds.INSTR_NEWOBJ:
								case TokIds.INSTR_JMP:
								{
									//call conv
									SkipCallConv(lexer);
									//ret type
									ParseType(lexer, methodDx.ModuleDx);
									//(target accepts .type as well) or external method reference
									CLRxLintDescriptor methodTContainerDx = ParseTypeSpec(lexer, methodDx);
									// A null container means the target is not tracked. Operand
									// tokens left unread are then passed over by the main loop,
									// which acts only on .line directives and labels.
									if (methodTContainerDx != null)
									{
										//asm or type can be null if error occurs while extracting this information from signature
										string methodName = ParseMethodName(lexer);
										//target container - global or class
										ArrayList methodsDx = (methodTContainerDx is ModuleDescriptor) ? 
											((ModuleDescriptor) methodTContainerDx).Globals : ((ClassDescriptor) methodTContainerDx).GetMethodsList(methodName);
										//signature
										SignatureDescriptor sigDx = ParseSignature(lexer, methodDx.ModuleDx);
										//find target method
										if (methodsDx != null)
										{
											// Matching uses the parsed argument types. When
											// methodsDx is null, the class has no method of that
											// name and the call is not recorded.
											MethodDescriptor targetMethodDx = MatchMethodSignature(methodName, methodsDx, sigDx);
											//check if target method is found or signature has skipped modifires
											if (targetMethodDx != null)
											{
												//assembly can be skipped for analysis
												if (!targetMethodDx.ModuleDx.AsmDx.IsEmpty)
												{
													// Calls into assemblies left empty are not recorded.
													// The lexer's opcode is mapped onto the InstrIds
													// value that AnalyzeMethod switches on.
													InstrIds instrId;
													switch (prevTok.TokId)
													{
														case TokIds.INSTR_CALL:
															instrId = InstrIds.INSTR_CALL;
															break;
														case TokIds.INSTR_CALLVIRT:
															instrId = InstrIds.INSTR_CALLVIRT;
															break;
														case TokIds.INSTR_JMP:
															instrId = InstrIds.INSTR_JMP;
															break;
														case TokIds.INSTR_NEWOBJ:
															instrId = InstrIds.INSTR_NEWOBJ;
															break;
														default: throw new Assertion("Invalid instruction: " + prevTok);
													}
													MethodInstrDescriptor instrDx = new MethodInstrDescriptor(instrId, msilLabel, targetMethodDx);
													if (currSrcInfoDx.IsDefined)
														instrDx.SrcInfoDx = new SourceInfoDescriptor(currSrcInfoDx);
													bodyDx.AddInstr(instrDx);
												}
											}
											else
											{
												//method had 'overloaded' mangling, but after removing custom attribute modifiers it's mangling was removed 
												//--> overloaded methods cannot be distinguishable during RTTI analyses
												//--> call can't be examined properly
												if (opts.LowLevelWarns && !unmatchedMethods.Contains(methodName)) 
												{
													// This warning is given once per method name for the
													// whole run.
													if (methodTContainerDx is ModuleDescriptor)
													{
														ModuleDescriptor methodModuleDx = (ModuleDescriptor) methodTContainerDx;
														result.Add((byte)ResultCat.Warning, methodDx.ModuleDx.AsmDx.DisplayName, string.Format("Cannot find matching signature for the global method '{0}' in assembly '{1}'. Method will be skipped.", Utils.GetMethodDesc(null, methodName, sigDx), methodModuleDx.AsmDx.DisplayName));
													}
													else 
													{
														ClassDescriptor classDx = (ClassDescriptor) methodTContainerDx;
														result.Add((byte)ResultCat.Warning, methodDx.ModuleDx.AsmDx.DisplayName, string.Format("Cannot find matching signature for the method '{0}' in assembly '{1}'. Method will be skipped.", Utils.GetMethodDesc(classDx.ClassNameDx.ClassName, methodName, sigDx), classDx.ModuleDx.AsmDx.DisplayName));
													}
													unmatchedMethods.Add(methodName);
												}
												//skip to the end of method body
												SkipUntilBracket('}', lexer);
												//current method will not be analyzed!!
												return null;
											}
										}
									}
									break;
								}
								case TokIds.INSTR_RETHROW:
								{
									// Every rethrow is recorded; its type is found later from the
									// catch handler around it.
									RethrowInstrDescriptor rethrowInstrDx = new RethrowInstrDescriptor(InstrIds.INSTR_RETHROW, msilLabel);
									if (currSrcInfoDx.IsDefined)
										rethrowInstrDx.SrcInfoDx = new SourceInfoDescriptor(currSrcInfoDx);
									bodyDx.AddInstr(rethrowInstrDx);
									break;
								}
								case TokIds.INSTR_THROW:
								{
									//only throws of newly created objects are tracked
									if (bodyDx.InstrCount > 0 && bodyDx.GetInstrDx(bodyDx.InstrCount-1).Id == InstrIds.INSTR_NEWOBJ)
									{
										// lastInstrId still holds the opcode before this throw,
										// because it is updated only after this switch.
										ThrowInstrDescriptor throwInstrDx = new ThrowInstrDescriptor(InstrIds.INSTR_THROW, msilLabel, lastInstrId);
										if (currSrcInfoDx.IsDefined)
											throwInstrDx.SrcInfoDx = new SourceInfoDescriptor(currSrcInfoDx);
										bodyDx.AddInstr(throwInstrDx);
									}
									break;
								}
								default:
									break;
							}

							//remember the last instruction
							switch (prevTok.TokId)
							{
								// Opcodes in this list become lastInstrId. An opcode not listed
								// leaves it unchanged and so is invisible to the throw check.
								case TokIds.INSTR_ADD: case TokIds.INSTR_ADD_OVF: case TokIds.INSTR_ADD_OVF_UN: case TokIds.INSTR_AND: 
								case TokIds.INSTR_ANN_CALL: case TokIds.INSTR_ANN_CATCH: case TokIds.INSTR_ANN_DATA: case TokIds.INSTR_ANN_DATA_S: 
								case TokIds.INSTR_ANN_DEAD: case TokIds.INSTR_ANN_DEF: case TokIds.INSTR_ANN_HOISTED: case TokIds.INSTR_ANN_HOISTED_CALL: 
								case TokIds.INSTR_ANN_LAB: case TokIds.INSTR_ANN_LIVE: case TokIds.INSTR_ANN_PHI: case TokIds.INSTR_ANN_REF: 
								case TokIds.INSTR_ANN_REF_S: case TokIds.INSTR_ARGLIST: case TokIds.INSTR_BEQ: case TokIds.INSTR_BEQ_S: 
								case TokIds.INSTR_BGE: case TokIds.INSTR_BGE_S: case TokIds.INSTR_BGE_UN: case TokIds.INSTR_BGE_UN_S: 
								case TokIds.INSTR_BGT: case TokIds.INSTR_BGT_S: case TokIds.INSTR_BGT_UN: case TokIds.INSTR_BGT_UN_S: 
								case TokIds.INSTR_BLE: case TokIds.INSTR_BLE_S: case TokIds.INSTR_BLE_UN: case TokIds.INSTR_BLE_UN_S: 
								case TokIds.INSTR_BLT: case TokIds.INSTR_BLT_S: case TokIds.INSTR_BLT_UN: case TokIds.INSTR_BLT_UN_S: 
								case TokIds.INSTR_BNE_UN: case TokIds.INSTR_BNE_UN_S: case TokIds.INSTR_BOX: case TokIds.INSTR_BOX_OLD: 
								case TokIds.INSTR_BR: case TokIds.INSTR_BREAK: case TokIds.INSTR_BRFALSE: case TokIds.INSTR_BRFALSE_S: 
								case TokIds.INSTR_BRINST: case TokIds.INSTR_BRINST_S: case TokIds.INSTR_BRNULL: case TokIds.INSTR_BRNULL_S: 
								case TokIds.INSTR_BR_S: case TokIds.INSTR_BRTRUE: case TokIds.INSTR_BRTRUE_S: case TokIds.INSTR_BRZERO: 
								case TokIds.INSTR_BRZERO_S: case TokIds.INSTR_CALL: case TokIds.INSTR_CALLI: case TokIds.INSTR_CALLVIRT: 
								case TokIds.INSTR_CASTCLASS: case TokIds.INSTR_CEQ: case TokIds.INSTR_CGT: case TokIds.INSTR_CGT_UN: 
								case TokIds.INSTR_CKFINITE: case TokIds.INSTR_CLT: case TokIds.INSTR_CLT_UN: case TokIds.INSTR_CONV_I: 
								case TokIds.INSTR_CONV_I1: case TokIds.INSTR_CONV_I2: case TokIds.INSTR_CONV_I4: case TokIds.INSTR_CONV_I8: 
								case TokIds.INSTR_CONV_OVF_U8: case TokIds.INSTR_CONV_OVF_U8_UN: case TokIds.INSTR_CONV_OVF_U_UN: case TokIds.INSTR_CONV_R4: 
								case TokIds.INSTR_CONV_R_UN: case TokIds.INSTR_CONV_U: case TokIds.INSTR_CONV_U1: case TokIds.INSTR_CONV_U2: 
								case TokIds.INSTR_CONV_U8: case TokIds.INSTR_CPBLK: case TokIds.INSTR_CPOBJ: case TokIds.INSTR_DIV: 
								case TokIds.INSTR_DUP: case TokIds.INSTR_ENDFAULT: case TokIds.INSTR_ENDFILTER: case TokIds.INSTR_ENDFINALLY: 
								case TokIds.INSTR_INITOBJ: case TokIds.INSTR_ISINST: case TokIds.INSTR_JMP: case TokIds.INSTR_JMPI: 
								case TokIds.INSTR_LDARG_0: case TokIds.INSTR_LDARG_1: case TokIds.INSTR_LDARG_2: case TokIds.INSTR_LDARG_3: 
								case TokIds.INSTR_LDARGA_S: case TokIds.INSTR_LDARG_S: case TokIds.INSTR_LDC_I4: case TokIds.INSTR_LDC_I4_0: 
								case TokIds.INSTR_LDC_I4_2: case TokIds.INSTR_LDC_I4_3: case TokIds.INSTR_LDC_I4_4: case TokIds.INSTR_LDC_I4_5: 
								case TokIds.INSTR_LDC_I8: case TokIds.INSTR_LDC_R4: case TokIds.INSTR_LDC_R8: case TokIds.INSTR_LDELEMA: 
								case TokIds.INSTR_LDELEM_I1: case TokIds.INSTR_LDELEM_I2: case TokIds.INSTR_LDELEM_I4: case TokIds.INSTR_LDELEM_I8: 
								case TokIds.INSTR_LDELEM_R8: case TokIds.INSTR_LDELEM_REF: case TokIds.INSTR_LDELEM_U1: case TokIds.INSTR_LDELEM_U2: 
								case TokIds.INSTR_LDELEM_U8: case TokIds.INSTR_LDFLD: case TokIds.INSTR_LDFLDA: case TokIds.INSTR_LDFTN: 
								case TokIds.INSTR_LDIND_I1: case TokIds.INSTR_LDIND_I2: case TokIds.INSTR_LDIND_I4: case TokIds.INSTR_LDIND_I8: 
								case TokIds.INSTR_LDIND_R8: case TokIds.INSTR_LDIND_REF: case TokIds.INSTR_LDIND_U1: case TokIds.INSTR_LDIND_U2: 
								case TokIds.INSTR_LDIND_U8: case TokIds.INSTR_LDLEN: case TokIds.INSTR_LDLOC: case TokIds.INSTR_LDLOC_0: 
								case TokIds.INSTR_LDLOC_2: case TokIds.INSTR_LDLOC_3: case TokIds.INSTR_LDLOCA: case TokIds.INSTR_LDLOCA_S: 
								case TokIds.INSTR_LDNULL: case TokIds.INSTR_LDOBJ: case TokIds.INSTR_LDPTR: case TokIds.INSTR_LDSFLD: 
								case TokIds.INSTR_LDSTR: case TokIds.INSTR_LDTOKEN: case TokIds.INSTR_LDVIRTFTN: case TokIds.INSTR_LEAVE: 
								case TokIds.INSTR_LOCALLOC: case TokIds.INSTR_MKREFANY: case TokIds.INSTR_MUL: case TokIds.INSTR_MUL_OVF: 
								case TokIds.INSTR_MUL_UN: case TokIds.INSTR_NEG: case TokIds.INSTR_NEWARR: case TokIds.INSTR_NEWOBJ: 
								case TokIds.INSTR_NOT: case TokIds.INSTR_OR: case TokIds.INSTR_POP: case TokIds.INSTR_REFANYTYPE: 
								case TokIds.INSTR_REM: case TokIds.INSTR_REM_UN: case TokIds.INSTR_RET: case TokIds.INSTR_RETHROW: 
								case TokIds.INSTR_SHR: case TokIds.INSTR_SHR_UN: case TokIds.INSTR_SIZEOF: case TokIds.INSTR_STARG: 
								case TokIds.INSTR_STELEM_I: case TokIds.INSTR_STELEM_I1: case TokIds.INSTR_STELEM_I2: case TokIds.INSTR_STELEM_I4: 
								case TokIds.INSTR_STELEM_R4: case TokIds.INSTR_STELEM_R8: case TokIds.INSTR_STELEM_REF: case TokIds.INSTR_STFLD: 
								case TokIds.INSTR_STIND_I1: case TokIds.INSTR_STIND_I2: case TokIds.INSTR_STIND_I4: case TokIds.INSTR_STIND_I8: 
								case TokIds.INSTR_STIND_R8: case TokIds.INSTR_STIND_REF: case TokIds.INSTR_STLOC: case TokIds.INSTR_STLOC_0: 
								case TokIds.INSTR_STLOC_2: case TokIds.INSTR_STLOC_3: case TokIds.INSTR_STLOC_S: case TokIds.INSTR_STOBJ: 
								case TokIds.INSTR_SUB: case TokIds.INSTR_SUB_OVF: case TokIds.INSTR_SUB_OVF_UN: case TokIds.INSTR_SWITCH: 
								case TokIds.INSTR_TAIL_: case TokIds.INSTR_THROW: case TokIds.INSTR_UNBOX: case TokIds.INSTR_VOLATILE: 
								case TokIds.INSTR_XOR: case TokIds.INSTR_CONV_OVF_I: case TokIds.INSTR_CONV_OVF_I1: case TokIds.INSTR_CONV_OVF_I1_UN: 
								case TokIds.INSTR_CONV_OVF_I2: case TokIds.INSTR_CONV_OVF_I2_UN: case TokIds.INSTR_CONV_OVF_I4: case TokIds.INSTR_CONV_OVF_I8: 
								case TokIds.INSTR_CONV_OVF_I8_UN: case TokIds.INSTR_CONV_OVF_I_UN: case TokIds.INSTR_CONV_OVF_U: case TokIds.INSTR_CONV_OVF_U1: 
								case TokIds.INSTR_CONV_OVF_U2: case TokIds.INSTR_CONV_OVF_U2_UN: case TokIds.INSTR_CONV_OVF_U4: case TokIds.INSTR_CONV_OVF_I4_UN: 
								case TokIds.INSTR_CONV_OVF_U1_UN: case TokIds.INSTR_CONV_OVF_U4_UN: case TokIds.INSTR_CONV_R8: case TokIds.INSTR_CONV_U4: 
								case TokIds.INSTR_DIV_UN: case TokIds.INSTR_INITBLK: case TokIds.INSTR_LDARG: case TokIds.INSTR_LDARGA: 
								case TokIds.INSTR_LDC_I4_1: case TokIds.INSTR_LDC_I4_6: case TokIds.INSTR_LDC_I4_S: case TokIds.INSTR_LDELEM_I: 
								case TokIds.INSTR_LDELEM_R4: case TokIds.INSTR_LDELEM_U4: case TokIds.INSTR_LDIND_I: case TokIds.INSTR_LDIND_R4: 
								case TokIds.INSTR_LDIND_U4: case TokIds.INSTR_LDLOC_1: case TokIds.INSTR_LDLOC_S: case TokIds.INSTR_LDSFLDA: 
								case TokIds.INSTR_LEAVE_S: case TokIds.INSTR_MUL_OVF_UN: case TokIds.INSTR_NOP: case TokIds.INSTR_REFANYVAL: 
								case TokIds.INSTR_SHL: case TokIds.INSTR_STARG_S: case TokIds.INSTR_STELEM_I8: case TokIds.INSTR_STIND_I: 
								case TokIds.INSTR_STIND_R4: case TokIds.INSTR_STLOC_1: case TokIds.INSTR_STSFLD: case TokIds.INSTR_TAIL: 
								case TokIds.INSTR_VOLATILE_: case TokIds.INSTR_LDC_I4_7: case TokIds.INSTR_LDC_I4_8: case TokIds.INSTR_LDC_I4_M1: 
								case TokIds.INSTR_UN:
									lastInstrId = prevTok.TokId;
									break;
								default:
									break;
							}
						}
						break;
					}
				}
			}
			// A body with no .line of its own takes the position left by earlier methods, if any.
			if (methodDx.SrcInfoDx == null && currSrcInfoDx.IsDefined)
				methodDx.SrcInfoDx = new SourceInfoDescriptor(currSrcInfoDx);
			return bodyDx;
		}

		private MethodDescriptor MatchMethodSignature(string methodName, ArrayList descriptors, SignatureDescriptor sigDx)
		{
			// Returns the first descriptor with the same name and parameter count whose parameter
			// types match the parsed signature. A vararg entry in the signature is accepted in
			// place of an optional parameter. Candidates with no parameters match on the name
			// alone, so among several such the first wins.
			foreach (MethodDescriptor methodDx in descriptors)
			{
				//length and name equality gives motwieghty probability of equality
				if (methodDx.Name.Equals(methodName) && methodDx.Params.Length == sigDx.Count)
				{
					if (sigDx.Count == 0) //no parameters is a good sign about equality
						return methodDx;
					//big advantage for method can be that it has optional parameters so we can match with few arguments
					ParameterInfo[] infos = methodDx.Params;
					bool match = true;
					for (int i = 0; i < infos.Length; i++)
					{
						ParameterInfo info = infos[i];
						SigArgDescriptor infoDx = sigDx[i];
						if (info.IsOptional && infoDx.IsVararg) //parameter is optional and it's not used - it's ok to skip it
							continue;
						if (!infoDx.TypeDx.IsEqualType(info.ParameterType))
						{
							match = false;
							break;
						}
					}
					if (match)
						return methodDx;
				}
			}
			return null;
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private string ParseMethodName(MsilLexer lexer)
		{
			// .ctor and .cctor arrive as directive tokens and are turned back into the names
			// reflection uses for constructors and type initializers.
			LexToken tok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
			if (tok == null)
				return ParseName(lexer);
			if (tok.TokId == TokIds.DIR_CTOR)
				return ".ctor";
			if (tok.TokId == TokIds.DIR_CCTOR)
				return ".cctor";
			lexer.PutBack(tok);
			return ParseName(lexer);
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void ParseSehScopeDecl(MsilLexer lexer, out int l1, out int l2)
		{
			// Reads IL_a to IL_b and returns both offsets. Both labels must carry the IL_ prefix.
			string lab1 = ParseId(lexer);
			ILCheck(GetNonNullTok(lexer, LexerStates.STATE_RESERVED_WORD).TokId == TokIds.KW_TO);
			string lab2 = ParseId(lexer);
			ILCheck(lab1.StartsWith(LABEL_PREFIX) && lab2.StartsWith(LABEL_PREFIX));
			l1 = ParseMSILLabel(lab1);
			l2 = ParseMSILLabel(lab2);
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private SigArgDescriptor ParseSigArg(MsilLexer lexer, ModuleDescriptor moduleDx)
		{
			// Parses one argument. '...' gives a vararg entry; otherwise the argument has
			// parameter attributes, a type, an optional marshal(...) clause and an optional name.
			// After a marshal clause the name is read but not stored in Id.
			LexToken tok = GetNonNullTok(lexer);
			if (tok.TokId == TokIds.ELLIPSIS)
				return new SigArgDescriptor(); //this is a vararg

			lexer.PutBack(tok);
			SkipParamAttr(lexer);
			TypeDescriptor typeDx = ParseType(lexer, moduleDx);
			SigArgDescriptor argDx = new SigArgDescriptor(typeDx);

			tok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
			if (tok != null) 
			{
				//this is for COM exported methods
				if (tok.TokId == TokIds.KW_MARSHAL)
				{
					ILCharTermCheck(lexer, '(');
					SkipNativeType(lexer);
					ILCharTermCheck(lexer, ')');
					if (LookupId(lexer))
						ParseId(lexer);
					return argDx;
				}
				else
					lexer.PutBack(tok);
			}
			if (LookupId(lexer))
				argDx.Id = ParseId(lexer);
			return argDx;
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private SignatureDescriptor ParseSignature(MsilLexer lexer, ModuleDescriptor moduleDx)
		{
			// Parses (arg, arg, ...) into a SignatureDescriptor. Example: (int32 a, string) yields
			// two entries. A missing separator, or a separator other than ',' or ')', raises
			// CLRxLintError.
			ILCharTermCheck(lexer, '(');
			SignatureDescriptor sigDx = new SignatureDescriptor();
			LexToken tok = GetNonNullTok(lexer);
			if (tok.TokId != (TokIds) ')')
			{
				lexer.PutBack(tok);
				sigDx.Add(ParseSigArg(lexer, moduleDx));
				while (true)
				{
					tok = GetNullTok(lexer, LexerStates.STATE_CHAR_TERM);
					if (tok == null)
						throw new CLRxLintError("Cannot partse MSIL signature argument.");
					if (tok.TokId != (TokIds) ',') 
						break;
					sigDx.Add(ParseSigArg(lexer, moduleDx));
				}
				if (tok.TokId != (TokIds) ')')
					throw new CLRxLintError("Cannot partse MSIL signature argument.");
			}
			return sigDx;
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void SkipNativeType(MsilLexer lexer)
		{
			// Consumes a marshal native type: a keyword form with its required followers, then the
			// suffixes '*' and [...] with an optional size and +index. An unknown leading token is
			// put back and the suffix loop still runs.
			LexToken tok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
			if (tok == null)
				return;
			switch (tok.TokId)
			{
				case TokIds.KW_ANSI:
					ILCheck(GetNonNullTok(lexer, LexerStates.STATE_RESERVED_WORD).TokId == TokIds.KW_BSTR);
					break;
				case TokIds.KW_AS:
					ILCheck(GetNonNullTok(lexer, LexerStates.STATE_RESERVED_WORD).TokId == TokIds.KW_ANY);
					break;
				case TokIds.KW_BOOL:
				case TokIds.KW_BSTR:
				case TokIds.KW_BYVALSTR:
				case TokIds.KW_CURRENCY:
				case TokIds.KW_DATE:
				case TokIds.KW_DECIMAL:
				case TokIds.KW_ERROR:
				case TokIds.KW_FLOAT32:
				case TokIds.KW_FLOAT64:
				case TokIds.KW_IDISPATCH:
					break;
				case TokIds.KW_CUSTOM:
				{
					ILCharTermCheck(lexer, '(');
					SkipQstrCommaQstr(lexer);
					tok = GetNonNullTok(lexer);
					if (tok.TokId == (TokIds) ',')
						SkipQstrCommaQstr(lexer);
					else
						lexer.PutBack(tok);
					ILCharTermCheck(lexer, ')');
					break;
				}
				case TokIds.KW_SAFEARRAY:
				{
					//varianttype [ ',' userdefinedtype ] 
					SkipVariantType(lexer);
					tok = GetNonNullTok(lexer);
					if (tok.TokId == (TokIds) ',')
					{
						ParseCompQString(lexer);
					}
					else
						lexer.PutBack(tok);
					break;
				}
				case TokIds.KW_VARIANT:
					tok = GetNonNullTok(lexer);
					if (tok.TokId != TokIds.KW_BOOL)
						lexer.PutBack(tok);
					break;
				case TokIds.KW_INT:
				case TokIds.KW_INT16:
				case TokIds.KW_INT32:
				case TokIds.KW_INT64:
				case TokIds.KW_INT8:
				case TokIds.KW_INTERFACE:
				case TokIds.KW_IUNKNOWN:
				case TokIds.KW_LPSTR:
				case TokIds.KW_LPSTRUCT:
				case TokIds.KW_LPTSTR:
				case TokIds.KW_LPWSTR:
				case TokIds.KW_METHOD:
				case TokIds.KW_OBJECTREF:
				case TokIds.KW_STRUCT:
				case TokIds.KW_SYSCHAR:
				case TokIds.KW_TBSTR:
				case TokIds.KW_VOID:
					break;
				case TokIds.KW_NESTED:
				{
					ILCheck(GetNonNullTok(lexer, LexerStates.STATE_RESERVED_WORD).TokId == TokIds.KW_STRUCT);
					break;
				}
				case TokIds.KW_FIXED:
				{
					tok = GetNonNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
					ILCheck(tok.TokId == TokIds.KW_SYSSTRING || tok.TokId == TokIds.KW_ARRAY);
					ILCharTermCheck(lexer, '[');
					ILCheck(GetNonNullTok(lexer).TokId == TokIds.INT);
					ILCharTermCheck(lexer, ']');
					break;
				}
				case TokIds.KW_UNSIGNED:
				{
					tok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
					if (tok == null)
						throw new CLRxLintError("Invlaid native unsigned type.");
					switch (tok.TokId)
					{
						case TokIds.KW_INT16:
						case TokIds.KW_INT32:
						case TokIds.KW_INT64:
						case TokIds.KW_INT8:
							break;
						default: 
							throw new CLRxLintError("Invlaid native unsigned type.");
					}
					break;
				}
				default:
					lexer.PutBack(tok);
					break;
			}

			while (true)
			{
				tok = GetNullTok(lexer, LexerStates.STATE_CHAR_TERM);
				if (tok == null)
					break;
				switch (tok.TokId)
				{
					case (TokIds) '*':
						break;
					case (TokIds) '[':
					{
						tok = GetNonNullTok(lexer);
						switch (tok.TokId)
						{
							case (TokIds) '+':
								GetNonNullTok(lexer, LexerStates.STATE_INT);
								ILCharTermCheck(lexer, ']');
								break;
							case (TokIds) ']':
								break;
							case TokIds.INT:
							{
								tok = GetNonNullTok(lexer);
								if (tok.TokId != (TokIds) ']')
								{
									ILCheck(tok.TokId == (TokIds) '+');
									GetNonNullTok(lexer, LexerStates.STATE_INT);
									ILCharTermCheck(lexer, ']');
								}
								break;
							}
							default:
								lexer.PutBack(tok);
								// The consumed token and then '[' are put back in reverse order,
								// as in LookupTypeSpecDecl, so reading resumes at '[' as before.
								lexer.PutBack(new LexToken('['));
								return;
						}
						break;
					}
					default:
						lexer.PutBack(tok);
						return;
				}
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void SkipQstrCommaQstr(MsilLexer lexer)
		{
			// Reads the two quoted arguments of custom("a", "b").
			ParseCompQString(lexer);
			ILCharTermCheck(lexer, ',');
			ParseCompQString(lexer);
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void SkipVariantType(MsilLexer lexer)
		{
			// Consumes a variant type as used after safearray: either '*' or a variant keyword,
			// including the unsigned forms, then the suffixes &, [] and vector. An unknown first
			// token is put back and nothing is consumed.
			LexToken tok = GetNonNullTok(lexer);
			if (tok.TokId != (TokIds) '*')
			{
				switch (tok.TokId)
				{
					case TokIds.KW_BLOB:
					case TokIds.KW_BLOB_OBJECT:
					case TokIds.KW_BOOL:
					case TokIds.KW_BSTR:
					case TokIds.KW_CARRAY:
					case TokIds.KW_CF:
					case TokIds.KW_CLSID:
					case TokIds.KW_CURRENCY:
					case TokIds.KW_DATE:
					case TokIds.KW_DECIMAL:
					case TokIds.KW_ERROR:
					case TokIds.KW_FILETIME:
					case TokIds.KW_FLOAT32:
					case TokIds.KW_FLOAT64:
					case TokIds.KW_HRESULT:
					case TokIds.KW_IDISPATCH:
					case TokIds.KW_INT:
					case TokIds.KW_INT16:
					case TokIds.KW_INT32:
					case TokIds.KW_INT64:
					case TokIds.KW_INT8:
					case TokIds.KW_IUNKNOWN:
					case TokIds.KW_LPSTR:
					case TokIds.KW_LPWSTR:
					case TokIds.KW_NULL:
					case TokIds.KW_RECORD:
					case TokIds.KW_SAFEARRAY:
					case TokIds.KW_STORAGE:
					case TokIds.KW_STORED_OBJECT:
					case TokIds.KW_STREAM:
					case TokIds.KW_STREAMED_OBJECT:
					case TokIds.KW_USERDEFINED:
					case TokIds.KW_VARIANT:
					case TokIds.KW_VOID:
						break;
					case TokIds.KW_UNSIGNED:
					{
						tok = GetNonNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
						if (tok == null)
							throw new CLRxLintError("Invlaid variant unsigned type.");
						switch (tok.TokId)
						{
							case TokIds.KW_INT16:
							case TokIds.KW_INT32:
							case TokIds.KW_INT64:
							case TokIds.KW_INT8:
								break;
							default: 
								throw new CLRxLintError("Invlaid variant unsigned type.");
						}
						break;
					}
					default:
						lexer.PutBack(tok);
						return;
				}
			}
			while (true)
			{
				tok = GetNullTok(lexer, LexerStates.STATE_CHAR_TERM);
				if (tok == null)
					return;
				switch (tok.TokId)
				{
					case (TokIds) '&':
						break;
					case (TokIds) '[':
					{
						ILCharTermCheck(lexer, ']');
						break;
					}
					case TokIds.KW_VECTOR:
						break;
					default:
						lexer.PutBack(tok);
						return;
				}
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void SkipCallConv(MsilLexer lexer)
		{
			// Consumes instance and explicit. The keywords default and vararg, or unmanaged
			// followed by its convention, end the calling convention; any other token is put back.
			LexToken tok = null;
			while (true)
			{
				tok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
				if (tok == null) 
					return;
				switch (tok.TokId)
				{
					case TokIds.KW_DEFAULT:
						return;
					case TokIds.KW_EXPLICIT:
					case TokIds.KW_INSTANCE:
						break;
					case TokIds.KW_UNMANAGED:
						tok = GetNonNullTok(lexer);
						ILCheck(tok.TokId == TokIds.KW_CDECL || 
							tok.TokId == TokIds.KW_STDCALL || 
							tok.TokId == TokIds.KW_FASTCALL ||
							tok.TokId == TokIds.KW_THISCALL);
						return;
					//stop if find vararg
					case TokIds.KW_VARARG:
						return;
					default:
						lexer.PutBack(tok);
						return;
				}
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void SkipMethodAttr(MsilLexer lexer)
		{
			// Consumes method attribute keywords, including pinvokeimpl(...) in three forms: only
			// attributes; a library name with attributes; or a library name, as and an entry name,
			// followed by attributes.
			LexToken tok = null;
			while (true)
			{
				tok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
				if (tok == null) 
					return;
				switch (tok.TokId)
				{
					case TokIds.KW_ABSTRACT:
					case TokIds.KW_ASSEMBLY:
					case TokIds.KW_FAMANDASSEM:
					case TokIds.KW_FAMILY:
					case TokIds.KW_FAMORASSEM:
					case TokIds.KW_FINAL:
					case TokIds.KW_HIDEBYSIG:
					case TokIds.KW_NEWSLOT:
					case TokIds.KW_VIRTUAL:
					case TokIds.KW_STATIC:
					case TokIds.KW_PRIVATE:
					case TokIds.KW_PRIVATESCOPE:
					case TokIds.KW_PUBLIC:
					case TokIds.KW_RTSPECIALNAME:
					case TokIds.KW_SPECIALNAME:
					case TokIds.KW_REQSECOBJ:
					case TokIds.KW_UNMANAGEDEXP:
						break;
					case TokIds.KW_PINVOKEIMPL:
					{
						ILCharTermCheck(lexer, '(');
						//skip compound qstring as native_dll
						if (LookupPinvAttr(lexer))
							SkipPinvAttr(lexer);
						else if (LookupCompQString(lexer)) //get only library name (native_dll) from unmanaged code
						{
							ParseCompQString(lexer);
							if (LookupPinvAttr(lexer))
								SkipPinvAttr(lexer);
							else
							{
								tok = GetNonNullTok(lexer);
								if (tok.TokId == TokIds.KW_AS) 
								{
									ParseCompQString(lexer);
									SkipPinvAttr(lexer);
								}
								else
									lexer.PutBack(tok);
							}
						}
						ILCharTermCheck(lexer, ')');
						break;
					}
					default:
						lexer.PutBack(tok);
						return;
				}
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void ParseModules(MsilLexer lexer, AsmDescriptor asmDx)
		{
			// Top-level loop over the disassembly. .module selects the module descriptor that
			// following classes, namespaces and global methods belong to. .module extern entries
			// are references and are passed over, and other directives fall through. Reading
			// continues until the lexer returns null, which consumes all of ildasm's output.
			ModuleDescriptor currModuleDx = null;
			LexToken tok = null;
			while ((tok = lexer.NextToken(LexerStates.STATE_DEFAULT)) != null)
			{
				switch (tok.TokId)
				{
					case TokIds.DIR_MODULE:
					{
						currModuleDx = null;
						LexToken classTok = GetNullTok(lexer, LexerStates.STATE_RESERVED_WORD);
						if (classTok != null)
						{
							if (classTok.TokId == TokIds.KW_EXTERN) 
								break;
							else
								lexer.PutBack(classTok);
						}
						//get current module descriptor
						string moduleName = ParseName(lexer);
						// A module that reflection did not see stops the whole assembly.
						currModuleDx = asmDx.FindModule(moduleName);
						if (currModuleDx == null)
							throw new CLRxLintError(string.Format("Unknown module '{0}' found while parsing assembly: {1}", moduleName, asmDx.DisplayName));
						break;
					}
					case TokIds.DIR_NAMESPACE:
					{
						//namespace ::= DIR_NAMESPACE dotname LBRACE nestedClassDecl* nestedCustomAttr* RBRACE
						Assertion.PreCondition(currModuleDx != null);
						// Namespace blocks are brace-counted like class bodies. Classes inside
						// them get the namespace as label prefix.
						string nsName = GetNonNullTok(lexer, LexerStates.STATE_DOTTEDNAME).Sval;
						//assuming that name contains no brackets
						ILCheck(GetNonNullTok(lexer, LexerStates.STATE_CHAR_TERM).Cval == '{');
						int count = 1;
						while (true)
						{
							tok = GetNonNullTok(lexer);
							if (tok.TokId == (TokIds) '{')
								count++;
							else if (tok.TokId == (TokIds) '}')
							{
								if (--count == 0) break;
							}
							else if (tok.TokId == TokIds.DIR_CLASS)
								ParseClass(nsName, lexer, false, currModuleDx);
							else if (tok.TokId == TokIds.DIR_METHOD)
								ParseMethod(lexer, currModuleDx);
						}
						break;
					}
					case TokIds.DIR_CLASS:
					{
						Assertion.PreCondition(currModuleDx != null);
						//prefix is empty here
						ParseClass("", lexer, false, currModuleDx);
						break;
					}
					//global function
					case TokIds.DIR_METHOD:
					{
						Assertion.PreCondition(currModuleDx != null);
						ParseMethod(lexer, currModuleDx);
						break;
					}
					case TokIds.DIR_MIME:
					//attribute .mresource
					case TokIds.DIR_MRESOURCE:
						break;
				}
			}
		}

		[Throws("Cyvora.CLRxLint.CLRxLintError")]
		private void ParseAssembly(AsmDescriptor asmDx)
		{
			// Runs ildasm from the .NET install root on the assembly and feeds its standard output
			// to MsilLexer. /TEXT sends the listing to standard output, /LINENUM adds .line
			// directives and /QUOTEALLNAMES quotes names, which matches what the parser expects.
			StringBuilder path = new StringBuilder();
			//get path to main il disassembler
			IOsInterface nativeApi = OsMgr.Impl;
			string sdkRoot = nativeApi.GetDotNetInstallRoot();
			path.Append(sdkRoot);
			// A separator is added only when the root does not already end in a backslash.
			if (sdkRoot[sdkRoot.Length-1] != '\\')
				path.Append('\\');
			path.Append("Bin\\ildasm.exe");

			StringBuilder arguments = new StringBuilder();
			 
			arguments.Append(" /RAWEH ");
			arguments.Append("/NOBAR ");
			arguments.Append("/QUOTEALLNAMES ");
			arguments.Append("/LINENUM ");
			arguments.Append("/TEXT ");
			arguments.Append('\"');
			arguments.Append(asmDx.Asm.Location); //location path could be relative
			arguments.Append('\"');

			ProcessStartInfo info = new ProcessStartInfo(path.ToString(), arguments.ToString());
			info.CreateNoWindow = true;
			info.RedirectStandardOutput = true;
			info.UseShellExecute = false;
			info.WindowStyle = ProcessWindowStyle.Hidden;
			Process proc = null;
			try
			{
				proc = Process.Start(info);
				MsilLexer lexer = null;
				try
				{
					lexer = new MsilLexer(proc.StandardOutput);
					LexToken tok = lexer.NextToken(LexerStates.STATE_DEFAULT);
					// An empty output, or an error keyword as the first token, means ildasm
					// produced no listing.
					if (tok == null || tok.TokId == TokIds.KW_ERROR)
						throw new CLRxLintError("ILDASM cannot disassemble assembly.");

					// The source position is reset for each assembly, so no position carries over
					// from the previous one.
					currSrcInfoDx.Reset();
					ParseModules(lexer, asmDx);
				}
				catch (LexerError err)
				{
					throw new CLRxLintError(err.Message, err);
				}
				finally
				{
					lexer.Close();
				}

				// ParseModules has already read standard output to its end, so WaitForExit does
				// not wait on a full output pipe.
				proc.WaitForExit();
				if (proc.ExitCode != 0)
					throw new CLRxLintError("ILDASM cannot disassemble assembly.");
				// Clearing proc marks a normal finish, so the finally block leaves the process
				// alone.
				proc = null;
			}
			catch (InvalidOperationException err)
			{
				// InvalidOperationException derives from SystemException; both become the same
				// error.
				throw new CLRxLintError("System error disassembling assembly.", err);
			}
			catch (SystemException err)
			{
				throw new CLRxLintError("System error disassembling assembly.", err);
			}
			finally
			{
				// After any failure ildasm may still be running, so it is killed, and errors from
				// killing it are ignored.
				if (proc != null)
				{
					try
					{
					if (!proc.HasExited)
						proc.Kill();
					}
					catch (Exception)
					{
					}
				}
			}
		}
			
		private bool IsSystem(string simpleName)
		{
            // Array.BinarySearch needs SYS_ASMS sorted by the default comparer, so a new name must
            // go in at its sorted place. Repeated names do not change the result, since only a
            // non-negative index is tested.
            return Array.BinarySearch(SYS_ASMS, simpleName) >= 0;
		}
	}
}
