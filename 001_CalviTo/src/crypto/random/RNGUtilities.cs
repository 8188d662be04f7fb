using System;
using System.Linq;
using System.Text;

using System.Security.Cryptography;

namespace CalviTo.crypto.random
{
    /// <summary>
    /// Utilities methods for random value generation
    /// </summary>
    public class RNGUtilities
    {
        /// <summary>
        /// The cryptographically secure random number generator used by all the class methods
        /// </summary>
        private RNGCryptoServiceProvider _rng;

        /// <summary>
        /// Constructor
        /// </summary>
        public RNGUtilities()
        {
            _rng = new RNGCryptoServiceProvider();
        }

        /// <summary>
        /// Generates a random character
        /// </summary>
        /// <returns>Returns the random character</returns>
        public char GenerateRandomCharacter()
        {
            // The cast keeps the low 16 bits, so any UTF-16 code unit can come out, including
            // control characters and lone surrogates.
            char ch = (char)GenerateRandomInt32();
            return ch;
        }

        /// <summary>
        /// Generates a random 32 bit signed integer
        /// </summary>
        /// <returns>Returns the random 32bit signed integer</returns>
        public int GenerateRandomInt32()
        {
            byte[] buff = new byte[4];
            _rng.GetBytes(buff);
            // Any of the 2^32 int values can result, negatives included.
            return BitConverter.ToInt32(buff, 0);
        }

        /// <summary>
        /// Generates a random string whose lenth is referred to minLength and maxLength
        /// </summary>
        /// <param name="minLength">Minimum length of the random string to generate</param>
        /// <param name="maxLength">Maximum length of the random string to generate</param>
        /// <returns>Returns the generated random string</returns>
        public string GenerateRandomString(int minLength, int maxLength)
        {
            // Length falls in [minLength, maxLength] inclusive. For example, 5 and 8 give interval
            // 3, rnd in 0..3, and length 5..8. The uint casts keep the remainder non-negative.
            int interval = maxLength - minLength;
            int rnd = interval != 0 ? (int)((uint)GenerateRandomInt32() % (uint)(interval + 1)) : 0;
            int stringLength = minLength + rnd;

            StringBuilder sb = new StringBuilder();
            // Characters may be lone surrogates, so the string may not be well-formed UTF-16 text.
            for (int i = 0; i < stringLength; ++i)
            {
                sb.Append(GenerateRandomCharacter());
            }
            return sb.ToString();
        } 
    }
}
