/*
 * Sends the tool's output to one shared TextWriter, the console by default, which SetTo replaces
 * for all later calls. Print writes its arguments back to back with no separator. Println puts
 * each argument on its own line and writes a blank line when given none. An IOException from the
 * writer is reported on standard error and not passed to the caller.
 */
using System;
using System.IO;

namespace Cyvora.CLRxLint
{
    ///<summary>
    ///Provides logging facility.
    ///</summary>
    internal class Logger
    {
        private static TextWriter writer = Console.Out;

        private Logger()
        {
        }

        internal static void SetTo(TextWriter w)
        {
            writer = w;
        }

        internal static void Print(params Object[] objs)
        {
            try
            {
                foreach (Object o in objs)
                {
                    writer.Write(o);
                }
            }
            catch (System.IO.IOException e)
            {
                System.Console.Error.WriteLine("I/O error in logger: " + e.Message);
            }
        }

        internal static void Println(params Object[] objs)
        {
            try
            {
                if (objs.Length == 0)
                {
                    writer.WriteLine();
                }
                else
                {
                    foreach (Object o in objs)
                    {
                        writer.WriteLine(o);
                    }
                }
            }
            catch (System.IO.IOException e)
            {
                System.Console.Error.WriteLine("I/O error in logger: " + e.Message);
            }
        }
    }
}
