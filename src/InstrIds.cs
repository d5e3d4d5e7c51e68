/*
 * Byte-sized identifiers for the call, callvirt, jmp, newobj, throw and rethrow instructions,
 * numbered 0 to 5.
 */
namespace Cyvora.CLRxLint
{
    internal enum InstrIds : byte
    {
        INSTR_CALL    = 0x0,
        INSTR_CALLVIRT= 0x1,
        INSTR_JMP     = 0x2,
        INSTR_NEWOBJ  = 0x3,
        INSTR_THROW   = 0x4,
        INSTR_RETHROW = 0x5
    }
}
