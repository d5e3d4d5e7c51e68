/*
 * Holds the settings parsed from the command line: six boolean switches and a list of assembly
 * names to skip. Each switch starts at its default, with verbose output and skipping of system
 * assemblies on and the rest off, and a property setter changes it. Names enter the skip list only
 * through AddSkipAsm, which rejects exact duplicates. IsSkipAsm looks names up ignoring ASCII
 * case.
 */
using System;
using System.Collections;

namespace Cyvora.CLRxLint
{
    internal class CmdLineOptions
    {
        bool verbose         = true;
        bool refAsms         = false;
        bool skipSysAsms     = true;
        bool showPaths       = false;
        bool lowLevelWarns   = false;
        bool warnigsAsErrors = false;

        /// <summary>
        /// Assembly names in the order they were added, stored as plain objects, so IsSkipAsm casts
        /// each element back to String.
        /// </summary>
        ArrayList skipAsms = new ArrayList();


        internal bool IsSkipAsm(String name)
        {
            // Linear scan with Utils.EqualsIgnoreCase, so a stored "Foo.dll" matches a query of
            // "foo.DLL"; an empty list gives false.
            int size = skipAsms.Count;
            for(int i=0 ; i < size ; i++)
            {
                if (Utils.EqualsIgnoreCase((String)skipAsms[i], name))
                {
                    return true;
                }
            }
            return false;
        }

        internal bool Verbose
        {
            get
            {
                return verbose;
            }
            set
            {
                verbose = value;
            }
        }

        internal bool WarningsAsErrors
        {
            get
            {
                return warnigsAsErrors;
            }
            set
            {
                warnigsAsErrors = value;
            }
        }

        internal bool RefAsms
        {
            get
            {
                return refAsms;
            }
            set
            {
                refAsms = value;
            }
        }

        internal bool ShowPaths
        {
            get
            {
                return showPaths;
            }
            set
            {
                showPaths = value;
            }
        }

        internal bool LowLevelWarns
        {
            get
            {
                return lowLevelWarns;
            }
            set
            {
                lowLevelWarns = value;
            }
        }

        internal bool SkipSysAsms
        {
            get
            {
                return skipSysAsms;
            }
            set
            {
                skipSysAsms = value;
            }
        }

        //<summary>Adds given name to skip list. Throws on duplicated addition.</summary>
        //@exception CLRxLintError Assembly is already in skip list.
        [Cyvora.CLRxLint.Attrs.Throws("Cyvora.CLRxLint.CLRxLintError")]
        internal void AddSkipAsm(String name)
        {
            // ArrayList.Contains uses string equality, which is case-sensitive, so "abc" and "ABC"
            // are both accepted here even though IsSkipAsm treats them as the same name.
            if (!skipAsms.Contains(name))
            {
                skipAsms.Add(name);
            }
            else
            {
                throw new CLRxLintError("Assembly is already declared to be skipped: " + name);
            }
        }
    }
}
