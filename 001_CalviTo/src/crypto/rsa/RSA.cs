using System.Security.Cryptography;

namespace CalviTo.crypto.rsa
{
    /// <summary>
    /// Represents an RSA cryptographic object with a known message (or form-less stream).
    /// </summary>
    public class RSA
    {
        // rsa crypto object
        private RSACryptoServiceProvider rsa;

        // algorithm to use, optional
        private string HASH_ALGO = "SHA256";

        // xml rsa params
        private string xmlParams;


        /// <summary>
        /// Initializes a new instance of the RSA crypto object.
        /// One should call Initialize() to create the object.
        /// </summary>
        /// <param name="xmlParams">XML RSA token.</param>
        public RSA(string xmlParams)
        {
            // The provider is created with a new key here; Initialize replaces it with the key
            // from the XML.
            this.rsa = new RSACryptoServiceProvider();
            this.xmlParams = xmlParams;
            Initialized = false;
        }

        /// <summary>
        /// Returns true to show this is an initialized object ready for crypto functions.
        /// </summary>
        public bool Initialized
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes the cryptographic object instance with the passed in XML token.
        /// </summary>
        /// <returns>True for success.</returns>
        public bool Initialize()
        {
            try
            {
                // The XML may hold only the public key; signing then fails and SignData returns
                // null.
                this.rsa.FromXmlString(xmlParams);
                Initialized = true;
            }
            catch
            {
                Initialized = false;
            }
            return Initialized;
        }

        /// <summary>
        /// Sign the passed in data.
        /// </summary>
        /// <param name="data">the data to sign</param>
        /// <returns>the signed data, null for failures</returns>
        public byte[] SignData(byte[] data)
        {
            byte[] signature = null;
            if (Initialized)
            {
                try
                {
                    byte[] hash;
                    // The data is hashed here because the formatter signs a precomputed hash;
                    // HASH_ALGO must name the same hash.
                    using (SHA256 sha256 = SHA256.Create())
                        hash = sha256.ComputeHash(data);

                    var rsaFormatter = new RSAPKCS1SignatureFormatter(this.rsa);
                    rsaFormatter.SetHashAlgorithm(this.HASH_ALGO);
                    // Any error, for example a missing private key, gives null instead of an
                    // exception.
                    signature = rsaFormatter.CreateSignature(hash);
                }
                catch
                {
                    signature = null;
                }
            }

            return signature;
        }

        /// <summary>
        /// Verify whether the passed in signature is valid with respect to the private/public keys
        /// and the passed in data.
        /// </summary>
        /// <param name="data">some blob of bytes</param>
        /// <param name="signature">a pkcs1 rsa signature</param>
        /// <returns>true for success</returns>
        public bool VerifySignature(byte[] data, byte[] signature)
        {
            bool breturn = false;
            if (Initialized)
            {
                try
                {
                    byte[] hash;
                    using (SHA256 sha256 = SHA256.Create())
                        hash = sha256.ComputeHash(data);

                    var rsaDeformatter = new RSAPKCS1SignatureDeformatter(this.rsa);
                    rsaDeformatter.SetHashAlgorithm(this.HASH_ALGO);
                    // A malformed signature or any error gives false.
                    breturn = rsaDeformatter.VerifySignature(hash, signature);
                }
                catch
                {
                    breturn = false;
                }
            }

            return breturn;
        }
    }
}
