using System.Security.Cryptography;

namespace CalviTo.crypto.rsa
{
    /// <summary>
    /// Generates an RSA store of private and public keys, and derives an xml token with said keys that can be used
    /// to set up an RSA cryptographic object.
    /// </summary>
    /// <remarks>The default constructor provides a 2048 bit private/public key</remarks>
    public class RSAKeyGenerator
    {
        private int keySize;
        private RSACryptoServiceProvider rsa;

        /// <summary>
        /// Constructor of the keygen.
        /// </summary>
        public RSAKeyGenerator()
            : this(2048)
        {
        }

        /// <summary>
        /// Set by init; the constructor always calls init, so the checks in the getters never
        /// create a new key.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// Constructor of the keygen with a key size.
        /// </summary>
        /// <param name="keySize">2048 bits is the default</param>
        public RSAKeyGenerator(int keySize)
        {
            this.keySize = keySize;
            init();
        }

        /// <summary>
        /// Provides an XML token with just the public RSA finger print.
        /// </summary>
        /// <returns>the XML public rsa token</returns>
        public string GetXMLPublicKey()
        {
            if (!initialized)
            {
                init();
            }
            // false exports only the modulus and exponent.
            return rsa.ToXmlString(false);
        }

        /// <summary>
        /// Provides an XML token with the private/public finger prints.
        /// </summary>
        /// <returns>the XML token with an rsa private/public key in it.</returns>
        public string GetXMLPrivateAndPublicKey()
        {
            if (!initialized)
            {
                init();
            }
            return rsa.ToXmlString(true);
        }

        private void init()
        {
            // The key pair is created with the size given at construction; invalid sizes throw
            // here.
            this.rsa = new RSACryptoServiceProvider(keySize);
            initialized = true;
        }
    }
}
