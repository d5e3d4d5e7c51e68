namespace Cyvora.CLRxLint
{
    /// <summary>
    /// Categories of processing results, as ProcessingResult.Add takes them.
    /// </summary>
    internal enum ResultCat : byte
    {
        Error   = ProcessingResult.ERROR,
        Warning = ProcessingResult.WARNING
    }
}
