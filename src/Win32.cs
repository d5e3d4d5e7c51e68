/*
 * Answers the OS-interface queries on Windows by reading .NET Framework keys under the local
 * machine hive of the registry. GetDotNetRootKey opens the shared .NETFramework key and raises
 * CLRxLintError when it is missing. GetValue reads one value as text and turns argument and
 * permission failures into CLRxLintError. GetDotNetVersion tries the root key's Version value,
 * then the ASP.NET RootVer value, then the first product subkey, and returns a readable message.
 * GetDotNetInstallRoot reads sdkInstallRoot and expands environment variables in it.
 */
using System;
using System.IO;
using System.Security;

using Microsoft.Win32;

using Cyvora.CLRxLint.Attrs;

namespace Cyvora.CLRxLint {
    /// <summary>
    /// Windows 32 implementation of the OS interface.
    /// </summary>
    internal class Win32 : IOsInterface {
        //---------------------------------------------------
        // Private
        //---------------------------------------------------

        [Throws("Cyvora.CLRxLint.CLRxLintError")]
        private RegistryKey GetDotNetRootKey() {
            // OpenSubKey yields null for a missing key, the only case turned into an error here;
            // the caller receives the open key and must close it.
            RegistryKey dotNetKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\.NETFramework");
            if (dotNetKey == null) {
                throw new CLRxLintError(".NET SDK is not installed or installation is invalid.");
            }
            return dotNetKey;
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public string CheckExpiration() {
            return null;
        }

        [Throws("Cyvora.CLRxLint.CLRxLintError")]
        private string GetValue(RegistryKey key, string name) {
            try {
                object val = key.GetValue(name);

                // A missing value comes back from RegistryKey.GetValue as null and is passed on as
                // null, not as an error.
                if (val != null) {
                    return val.ToString();
                }
                return null;
            }
            catch (ArgumentException e) {
                throw new CLRxLintError(
                    String.Format(
                        "Registry key {0}\\{1} exceeds maximum length of 255 characters: ",
                        key.Name, name),
                    e);
            }
            catch (SecurityException e) {
                throw new CLRxLintError(
                    String.Format(
                        "User does not have permissions to access Registry key: {0}\\{1}",
                        key.Name, name),
                    e);
            }
        }

        //---------------------------------------------------
        // Public
        //---------------------------------------------------

        /// <override/>
        [Throws("Cyvora.CLRxLint.CLRxLintError")]
        public string GetDotNetVersion() {
            try {
                RegistryKey regKey;
                String val;
                
                // Check 1.0/1.1:
                regKey = GetDotNetRootKey();
                val = GetValue(regKey, "Version");
                regKey.Close();
                if (val != null) {
                    return "Microsoft(R) .NET SDK, ver. " + val + " installed.";
                }

                // Reached only when the root key has no Version value, so val is still null here;
                // if the ASP.NET key is missing, the null check below falls through.
                regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\ASP.NET");
                if (regKey != null) {
                    val = GetValue(regKey, "RootVer");
                    regKey.Close();
                }
                if (val != null) {
                    return "Microsoft(R) .NET SDK, ver. " + val + " installed.";
                }

                // Check 2.0/3.0 beta/3.0 RC:
                regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\Product");
                // Reports only the first product subkey name. A key with no subkeys counts as not
                // detected.
                if (regKey != null) {
                    string[] names = regKey.GetSubKeyNames();
                    regKey.Close();
                    if (names.Length > 0) {
                        return names[0] + " installed.";
                    }
                }
                // Returned as a message, not thrown, so callers get text even when no version is
                // found.
                return "Microsoft(R) .NET SDK cannot be detected.";
            }
            catch (IOException e) {
                // Argument and permission failures from GetValue reach this point already wrapped
                // as CLRxLintError, so only IOException is converted here.
                throw new CLRxLintError("Registry is closed and can't be accessed.", e);
            }
        }
        
        [Throws("Cyvora.CLRxLint.CLRxLintError")]
        public string GetDotNetInstallRoot() {
            // Opened before the try, so the finally block always has a non-null key to close; a
            // missing key throws before any cleanup is needed.
            RegistryKey dotNetKey = GetDotNetRootKey();
            
            try {
                object val = dotNetKey.GetValue("sdkInstallRoot");
                
                // Checks that the value is present before ToString is called on it.
                CLRxLintError.Ensure(val != null, ".NET SDK installation is invalid.");
                // Expands %NAME% references, so a stored %SystemRoot%\X becomes a full path using
                // the variable's current value.
                return Environment.ExpandEnvironmentVariables(val.ToString());
            }
            catch (ArgumentException e) {
                throw new CLRxLintError(
                    "The value 'sdkInstallRoot' exceeds maximum length of 255 characters in the Registry key: " + dotNetKey,
                    e);
            }
            catch (IOException e) {
                throw new CLRxLintError("Registry is closed and can't be accessed.", e);
            }
            catch (SecurityException e) {
                throw new CLRxLintError(
                    "User does not have permissions to access Registry key: " + dotNetKey,
                    e);
            }
            finally {
                // Runs on success and on every failure path, including the CLRxLintError raised
                // inside the try.
                dotNetKey.Close();
            }
        }
    }
}
