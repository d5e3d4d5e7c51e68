/*
 * Eight byte-sized lexer states numbered 0 to 7, with STATE_DEFAULT at 0.
 */
namespace Cyvora.CLRxLint
{
    internal enum LexerStates : byte
    {
        STATE_DEFAULT       = 0x0,
        STATE_CHAR_TERM     = 0x1,
        STATE_ID            = 0x2,
        STATE_DOTTEDNAME    = 0x3,
        STATE_RESERVED_WORD = 0x4,
        STATE_INT           = 0x5,
        STATE_QSTRING       = 0x6,
        STATE_SQSTRING      = 0x7
    }
}
