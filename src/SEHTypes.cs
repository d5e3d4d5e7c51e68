/*
 * Byte-sized kinds of exception handler clause (catch, filter, finally and fault), numbered 0 to
 * 3.
 */
namespace Cyvora.CLRxLint
{
    internal enum SEHTypes : byte
    {
        CATCH_TYPE   = 0x0,
        FILTER_TYPE  = 0x1,
        FINALLY_TYPE = 0x2,
        FAULT_TYPE   = 0x3
    }
}
