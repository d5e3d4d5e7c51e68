/*
 * Runs the tool from the command line. It prints the banner unless -l is given, exits with 2 if
 * the expiration check returns a message, and then parses options into a CmdLineOptions while
 * gathering assembly names or paths from plain arguments and @files. The gathered names go through
 * three Processor stages in order: RttiAnalyses for each assembly, then MsilAnalyses, then
 * CallGraphAnalyses. Each stage runs only while the shared ProcessingResult holds no errors, and
 * that result decides the exit code.
 */
using System;
using System.Collections;
using System.IO;
using Cyvora.CLRxLint;

namespace Cyvora.CLRxLint
{
    public class EntryPoint
    {
        /// <summary>
        /// Prints errMsg with an "Error:" prefix and a blank line when it is not null, then the
        /// full help text; Main passes null for -? and the exception message on a parse error.
        /// </summary>
        private static void Usage(String errMsg)
        {
            if (errMsg != null)
            {
                Logger.Println("Error: " + errMsg);
                Logger.Println();
            }
            Logger.Println("Usage:");
            Logger.Println("clrxlint [options] <list>");
            Logger.Println("where:");
            Logger.Println("   Options:");
            Logger.Println("   \t-? Prints this help message.");
            Logger.Println("   \t-s \"Silent\" mode. Disables verbose (default) mode.");
            Logger.Println("   \t-l Suppresses CLRxLint copyright message.");
            Logger.Println("   \t-f Shows full paths of assemblies in verbose mode. By default");
            Logger.Println("   \t   only assembly names are shown.");
            Logger.Println("   \t-r Enables processing of referenced assembly(s), i.e. assembly");
            Logger.Println("   \t   that is referenced by specified assembly. See -t flag for");
            Logger.Println("   \t   additional details.");
            Logger.Println("   \t-t Disables skipping system assemblies. By default such assemblies");
            Logger.Println("   \t   will be skipped.");
            Logger.Println("   \t-x <asm-name> Skips given assembly from processing. This option");
            Logger.Println("   \t   can be repeated. Usually it is used with -t option for fine");
            Logger.Println("   \t   grained control over excluded assemblies. Assembly name can");
            Logger.Println("   \t   be either simple display or full name.");
            Logger.Println("   \t-e Show low-level warnings. By default such warnings are not shown.");
            Logger.Println("   \t-w Treat warnings as errors.");
            Logger.Println();
            Logger.Println("   <list> One or more arguments defining one of the following:");
            Logger.Println("   \t   - Assembly simple display name registered in GAC.");
            Logger.Println("   \t   - Assembly full name.");
            Logger.Println("   \t   - Fully qualified path to assembly's EXE or DLL file.");
            Logger.Println("   \t   - @<path>, where <path> specifies the file that contains");
            Logger.Println("   \t        per-line either full or simple assembly name or fully");
            Logger.Println("   \t        qualified path to EXE or DLL file.");
            Logger.Println();
            Logger.Println("Note that EXE and DLL files must be built as .NET");
            Logger.Println("assemblies to be processed.");
            Logger.Println("Both characters '-' and '/' can be used in option");
            Logger.Println("specifications.");
            Logger.Println();
            Logger.Println("Examples:");
            Logger.Println("    clrxlint /?");
            Logger.Println("    clrxlint /r ./clrxlint.exe");
            Logger.Println("    clrxlint -r /e -x abc.dll @c:/my_asms/list.txt");
            Logger.Println("    clrxlint -t /f mscorlib");
            Logger.Println();
            Logger.Println("Application returns 0x0 if all assemblies were successfully");
            Logger.Println("processed without errors, non-zero value otherwise.");
        }

        /// <summary>
        /// Prints the banner, including the string from OsMgr.Impl.GetDotNetVersion, which is the
        /// call here marked as able to raise CLRxLintError.
        /// </summary>
        [Cyvora.CLRxLint.Attrs.Throws("Cyvora.CLRxLint.CLRxLintError")]
        private static void Logo()
        {
            Logger.Println("CLR xLint 1.0 beta -- Checked Exceptions Verifier for MS CLR.");
            Logger.Println("Copyright(C) Cyvora, Inc. 2001-2002. All rights reserved.");
            Logger.Println("Beta license is good for 90 days beta-testing period only.");
            Logger.Println(OsMgr.Impl.GetDotNetVersion());
            Logger.Println();
            Logger.Println("    Check for updates: http://www.vendor.example/download.asp");
            Logger.Println("    See FAQ: http://www.vendor.example/products/clrxlint_faq.html");
            Logger.Println();
        }

        /// <summary>
        /// A null result from OsMgr.Impl.CheckExpiration counts as passing; any other string is
        /// printed and false is returned, so Main exits with 2 before any argument is parsed.
        /// </summary>
        [Cyvora.CLRxLint.Attrs.Throws("Cyvora.CLRxLint.CLRxLintError")]
        private static bool CheckExpiration()
        {
            String ret = OsMgr.Impl.CheckExpiration();
            if (ret != null)
            {
                Logger.Println(ret);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Guard for Main's parsing: throws ArgsError carrying errMsg when condition is false and
        /// otherwise does nothing.
        /// </summary>
        [Cyvora.CLRxLint.Attrs.Throws("Cyvora.CLRxLint.ArgsError")]
        private static void EnsureArgs(bool condition, String errMsg)
        {
            if(!condition)
            {
                throw new ArgsError(errMsg);
            }
        }

        public static int Main(String[] args)
        {
            // Start time for the elapsed time in the verbose summary; it is taken before the
            // banner, so the total includes startup output.
            DateTime start = DateTime.Now;
            
            // Collects assembly names, full names or paths in command-line order, with the lines
            // of an @file inserted where that argument appeared.
            IList asmDsplPaths = new ArrayList();
            CmdLineOptions cmdLine = new CmdLineOptions();

            try
            {
                // Scans for -l or /l (either case) before anything is printed, because the banner
                // comes out before the main parsing loop; only exact two-character arguments
                // count.
                bool showLogo = true;
                for(int i=0 ; i < args.Length ; i++)
                {
                    String arg = args[i];
                    if (arg.Length == 2)
                    {
                        if (arg[0] == '-' || arg[0] == '/')
                        {
                            if (arg[1] == 'l' || arg[1] == 'L')
                            {
                                showLogo = false;
                                break;
                            }
                        }
                    }
                }

                if (showLogo)
                {
                    Logo();
                }
                
                // Exit code 2 is kept apart from -1 for argument errors and 1 for processing
                // errors, and it is reached even when no arguments were given.
                if(CheckExpiration() == false)
                {
                    return 2;
                }

                // With no arguments at all this raises ArgsError, after the banner has already
                // been printed.
                EnsureArgs(args.Length > 0, "Too few arguments.");
            
                for(int i=0 ; i < args.Length ; i++)
                {
                    String arg = args[i];
                
                    // An empty argument is rejected as an invalid option.
                    if (arg.Length == 0 || arg[0] == '-' || arg[0] == '/')
                    {
                        // Rejects a bare "-" or "/" as well as the empty string. For longer
                        // arguments only the second character picks the option, ignoring case, so
                        // "-Silent" acts as -s. Any argument starting with '/' is taken as an
                        // option, so a path given here must not begin with '/'.
                        EnsureArgs(arg.Length > 1, "Invalid option: " + arg);
                        switch(Char.ToLower(arg[1]))
                        {
                            // -? prints help and returns 0 at once; options after it are not read
                            // and no assembly is processed.
                            case '?':
                                Usage(null);
                                return 0;
                            
                            case 's':
                                cmdLine.Verbose = false;
                                break;
                            
                            case 'l':
                                break;
                            
                            case 'r':
                                cmdLine.RefAsms = true;
                                break;
                            
                            case 't':
                                cmdLine.SkipSysAsms = false;
                                break;

                            case 'w':
                                cmdLine.WarningsAsErrors = true;
                                break;

                            case 'f':
                                cmdLine.ShowPaths = true;
                                break;
                            
                            case 'e':
                                cmdLine.LowLevelWarns = true;
                                break;
                    
                            // -x consumes the next argument as the name to skip, which is why i is
                            // advanced; with no next argument it is an invalid option. A name
                            // given twice makes AddSkipAsm throw CLRxLintError.
                            case 'x':
                                if(i == (args.Length-1))
                                {
                                    throw new ArgsError("Invalid option: " + arg);
                                }
                                cmdLine.AddSkipAsm(args[++i]);
                                break;            
                            
                            // Any other second character, for example "-z", is an invalid option.
                            default:
                                throw new ArgsError("Invalid option: " + arg);
                        }
                    }
                    else
                    {
                        if (arg[0] == '@')
                        {
                            // The path is everything after '@', so "@c:/list.txt" reads
                            // c:/list.txt; lines in the file are not checked for options or nested
                            // @ references.
                            String fileName = arg.Substring(1);
                            try
                            {
                                StreamReader stream = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read));
                                String line;
                                while((line = stream.ReadLine()) != null)
                                {
                                    // Each line is trimmed, and blank lines are passed over.
                                    if (line.Trim().Length > 0)
                                        asmDsplPaths.Add(line.Trim());
                                }
                                stream.Close();
                            }
                            catch(System.IO.IOException e)
                            {
                                // A missing or unreadable file arrives as IOException
                                // (FileNotFoundException derives from it) and is rewrapped so that
                                // it is reported like the other argument errors.
                                throw new ArgsError("Can't read argument file: " + fileName, e);
                            }
                        }
                        else
                        {
                            asmDsplPaths.Add(arg);
                        }
                    }
                }
            
                // Options alone, or an @file holding only blank lines, leave the list empty and
                // fail here.
                EnsureArgs(asmDsplPaths.Count > 0, "There are no assemblies to process.");
            
            } catch(CLRxLintError e) {
                // Parsing stops at the first error: usage is printed with its message and -1 is
                // returned before any assembly is processed.
                Usage(e.Message);
                return -1;
            }

            ProcessingResult result = new ProcessingResult();
            
            // One Processor serves all three stages. MsilAnalyses and CallGraphAnalyses take no
            // arguments, so each is called once after RttiAnalyses has run for the assemblies.
            Processor processor = new Processor(cmdLine, result);
        
            for(int i=0 ; i < asmDsplPaths.Count ; i++)
            {
                String asmDsplPath = (String)asmDsplPaths[i];
                // Once any error is recorded, the remaining assemblies are passed over. For
                // example, with list A, B, C and an error in A, verbose mode only reports B and C
                // as skipped.
                if(result.Errors > 0)
                {
                    if(cmdLine.Verbose)
                    {
                        Logger.Println(String.Format("Skipping: {0}, error(s) in previous assembly.", asmDsplPath));
                    }
                }
                else
                {
                    try
                    {
                        processor.RttiAnalyses(asmDsplPath);
                    }
                    catch(CLRxLintError e1)
                    {
                        // An exception from one assembly is recorded as an error under that
                        // assembly's name instead of ending the run; exceptions other than
                        // CLRxLintError and Assertion get a "CLR system error:" prefix.
                        result.Add(ProcessingResult.ERROR, asmDsplPath, e1.Message, e1);
                    } catch(Assertion e2) {
                        result.Add(ProcessingResult.ERROR, asmDsplPath, e2.Message, e2);
                    } catch(Exception e3) {
                        result.Add(ProcessingResult.ERROR, asmDsplPath, "CLR system error: " + e3.Message, e3);
                    }
                }
            }
        
            // The MSIL stage runs only if the first stage recorded no errors. A CLRxLintError
            // supplies its own assembly name here, while other exceptions are recorded with a null
            // name.
            if (result.Errors == 0)
            {
                try
                {
                    processor.MsilAnalyses();
                }
                catch(CLRxLintError e1)
                {
                    result.Add(ProcessingResult.ERROR, e1.AsmDisplayName, e1.Message, e1);
                } catch(Assertion e2) {
                    result.Add(ProcessingResult.ERROR, null, e2.Message, e2);
                } catch(Exception e3) {
                    result.Add(ProcessingResult.ERROR, null, "CLR system error: " + e3.Message, e3);
                }
            }

            if (result.Errors == 0)
            {
                try
                {
                    processor.CallGraphAnalyses();
                }
                catch(CLRxLintError e1)
                {
                    result.Add(ProcessingResult.ERROR, e1.AsmDisplayName, e1.Message, e1);
                } catch(Assertion e2) {
                    result.Add(ProcessingResult.ERROR, null, e2.Message, e2);
                } catch(Exception e3) {
                    result.Add(ProcessingResult.ERROR, null, "CLR system error: " + e3.Message, e3);
                }   
            }
            
            if(cmdLine.Verbose)
            {
                String errorLabel   = (result.Errors   == 1) ? "error"    : "errors";
                String warningLabel = (result.Warnings == 1) ? "warning"  : "warnings";
                String asmLabel     = (processor.AsmCount  == 1) ? "assembly" : "assemblies";
                TimeSpan diff = DateTime.Now - start;
                Logger.Println();
                // Argument order differs from placeholder order: {8} and {9} are the assembly
                // count and label, and the time is hours:minutes:seconds:milliseconds. For
                // example, 1 error, 2 warnings and 3 assemblies in 2.345 s print "Total: 1 error,
                // 2 warnings, 3 assemblies, time 00:00:02:345"; milliseconds are not zero-padded.
                Logger.Println(String.Format("Total: {0} {1}, {2} {3}, {8} {9}, time {4,2:00}:{5,2:00}:{6,2:00}:{7}",
                    result.Errors, errorLabel, result.Warnings, warningLabel, diff.Hours, diff.Minutes, diff.Seconds, diff.Milliseconds,
                    processor.AsmCount, asmLabel));
            }

            // With -w any warning also makes the exit code 1; otherwise warnings never change it,
            // so 0 errors and 3 warnings exit with 0.
            if (cmdLine.WarningsAsErrors)
            {
                return (result.Errors == 0 && result.Warnings == 0) ? 0x0 : 0x1;
            }
            else
            {
                return (result.Errors == 0) ? 0x0 : 0x1;
            }
        }
    }
}
