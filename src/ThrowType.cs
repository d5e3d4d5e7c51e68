/*
 * Three byte-sized values, THROW_CAUGHT, THROW_PROPAGATED and THROW_FAILED, numbered 0 to 2.
 */
namespace Cyvora.CLRxLint
{
    internal enum ThrowType : byte
    {
        THROW_CAUGHT     = 0,
        THROW_PROPAGATED = 1,
        THROW_FAILED     = 2
    }
}
