/*
 * Six byte-sized method states numbered 0 to 5, from RTTI_OK to IN_PROGRESS.
 */
namespace Cyvora.CLRxLint
{
    internal enum MethodState : byte
    {
        RTTI_OK       = 0,
        MSIL_OK       = 1,
        MSIL_FAILED   = 2,
        DONE_OK       = 3,
        DONE_FAILED   = 4,
        IN_PROGRESS   = 5
    }
}
