/*
 * An IOsInterface implementation in which every member throws an Assertion, so none of its queries
 * returns a value.
 */
namespace Cyvora.CLRxLint {
    internal class FreeBSD : IOsInterface {

        /// <override/>
        public string GetDotNetVersion() {
            throw new Assertion("Not a part of the beta release.");
        }

        /// <override/>
        public string GetDotNetInstallRoot() {
            throw new Assertion("Not a part of the beta release.");
        }

        public string CheckExpiration() {
            throw new Assertion("Not a part of the beta release.");
        }
    }
}
