using System.IO;
using System.Linq;

namespace CalviTo.crypto.storage
{
    /// <summary>
    /// A file to store data encrypted under an AES key on the filesystem.
    /// </summary>
    public class CryptoFile
    {
        /// <summary>
        /// The original AES key
        /// </summary>
        private byte[] _key;

        /// <summary>
        /// The original AES IV
        /// </summary>
        private byte[] _iv;

        /// <summary>
        /// Initialize an object with a known key and iv to eventually write and read encrypted data from disk.
        /// </summary>
        /// <param name="key">the AES key (read/write)</param>
        /// <param name="iv">the AES IV (read/write)</param>
        public CryptoFile(byte[] key, byte[] iv)
        {
            this._key = key;
            this._iv = iv;
        }

        /// <summary>
        /// Writes a byte array to the disk, encrpyting it under the AES key with the AES IV.
        /// </summary>
        /// <param name="data">the data ot encrypt</param>
        /// <param name="filename">the file destination</param>
        /// <returns>true for success on write</returns>
        public bool WriteEncrypted(byte[] data, string filename)
        {
            bool breturn = false;
            // Every write uses the same key and IV that were given to the constructor.
            byte[] ecrypted = CalviTo.crypto.aes.EncoderDecoder.EncryptByteArray(data, this._key, this._iv);
            if (ecrypted != null)
            {
                try
                {
                    // Failures while writing give false; a failed encryption (null) gives false
                    // without touching the file.
                    File.WriteAllBytes(filename, ecrypted);
                    breturn = true;
                }
                catch
                {
                    breturn = false;
                }
            }
            return breturn;
        }

        /// <summary>
        /// Read an encrypted blob from the filesystem and decrypt from the provided cryptographic object.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public byte[] ReadEncrypted(string filename)
        {
            byte[] ret = null;
            try
            {
                // A missing file or a decryption error both give null, so the caller cannot tell
                // them apart.
                byte[] encrypted = File.ReadAllBytes(filename);
                ret = CalviTo.crypto.aes.EncoderDecoder.DecryptByteArray(encrypted, this._key, this._iv);
            }
            catch
            {
                ret = null;
            }
            return ret;
        }
    }
}
