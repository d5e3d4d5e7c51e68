/*
 * Declares three string-returning queries, for the .NET version, the .NET install root and an
 * expiration check, each marked as throwing CLRxLintError.
 */
using System;
using Cyvora.CLRxLint.Attrs;

namespace Cyvora.CLRxLint
{
    internal interface IOsInterface
    {
        [Throws("Cyvora.CLRxLint.CLRxLintError")]
        String GetDotNetVersion();

        [Throws("Cyvora.CLRxLint.CLRxLintError")]
        String GetDotNetInstallRoot();

        [Throws("Cyvora.CLRxLint.CLRxLintError")]
        String CheckExpiration();
    }
}
