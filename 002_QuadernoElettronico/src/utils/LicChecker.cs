/*
 * Accepts a licence only if its machine id equals this device's id and its signature verifies
 * against the embedded RSA public key. CheckLicence wraps the check and supplies an error message
 * on failure.
 */
using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace QuadernoElettronico.utils
{
    class LicChecker
    {
        /// <summary>
        /// RSA public key in .NET XML form, passed to the licence's signature check.
        /// </summary>
        private static string PUB_KEY = @"<RSAKeyValue><Modulus>ypVU0yugUjOyGWpkbaak5omXCZqg0kTk0xoRUpcrweqLmONZa1HnICIVbwgz/JWsfSQkG+t8H9t+1ZqL7rixLQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        internal static bool CheckLicence(Common.Licence lic, AppGlobals appGlobals, ref string errMsg)
        {
            bool result = false;

            result = CheckMessageSignature(lic);
            if (!result)
            {
                // The same message is used whether the machine id or the signature failed.
                errMsg = Constants.ERR_INVALID_SIGNATURE;
            }

            return result;
        }

        /// <summary>
        /// Returns false for a null licence. The signature is checked only after the machine id
        /// matches.
        /// </summary>
        internal static bool CheckMessageSignature(Common.Licence lic)
        {
            bool result = false;

            if (lic != null)
            {
                string machineId = Common.Licence.GetMachineId();
                result = machineId.Equals(lic.MachineId);

                if (result)
                {
                    result = lic.CheckSignature(PUB_KEY);
                }
            }

            return result;
        }
    }
}
