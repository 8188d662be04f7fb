using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Security.Cryptography;
using System.IO;

using CalviTo.io.serialization;

namespace CalviTo.crypto.aes
{
    ///
    /// <summary>
    /// The EncoderDecoder class defines a set of methods to encrypt and decrypt objects using
    /// the AES cryptographic algorithm
    /// </summary>
    /// 
    public static class EncoderDecoder
    {

        /// <summary>
        /// Encrypts a long (as unique identifier) and a string (as salt) using a 
        /// symmetric AES encryption
        /// </summary>
        /// 
        /// <param name="id">Unique identifier</param>
        /// <param name="salt">String with which to salt the encryption</param>
        /// <param name="key">The AES key</param>
        /// <param name="iv">The AES IV vector</param>
        /// 
        /// <returns>The encrypted data as a byte array</returns>
        /// 
        public static byte[] EncryptId(long id, string salt, byte[] key, byte[] iv)
        {
            // Create an Aes object with the specified key and IV.
            using (Aes aesAlg = Aes.Create())
            {
                // Key must be 16, 24 or 32 bytes and IV 16 bytes, or the setters throw. Aes.Create
                // defaults to CBC with PKCS7 padding, so output is a multiple of 16 bytes.
                aesAlg.Key = key;
                aesAlg.IV = iv;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Serialize the id first
                byte[] idBytes = BitSerialization.LongToByteArrayBE(id);

                // Create the streams used for encryption.
                using (MemoryStream memStream = new MemoryStream())
                {
                    // Plaintext layout is the 8-byte big-endian id followed by the salt text.
                    // DecryptIdAndStringSalt reads them back in this order.
                    using (CryptoStream cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
                    {
                        // first of all serialize the unique id
                        cryptoStream.Write(idBytes, 0, idBytes.Length);

                        // encrypt the salt
                        using (StreamWriter SW = new StreamWriter(cryptoStream))
                        {
                            // StreamWriter defaults to UTF-8 without a byte order mark, matching
                            // StreamReader's default on decryption.
                            SW.Write(salt);
                        }

                        // Disposing the StreamWriter closed cryptoStream, which wrote the final
                        // padded block. ToArray still works on a closed MemoryStream, so the
                        // result is complete.
                        return memStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Encrypts a long (as unique identifier) and a byte array (as salt) using a 
        /// symmetric AES encryption
        /// </summary>
        /// 
        /// <param name="id">Unique identifier</param>
        /// <param name="salt">Bytes with which to salt the encryption</param>
        /// <param name="key">The AES key</param>
        /// <param name="iv">The AES IV vector</param>
        /// 
        /// <returns>The encrypted data as a byte array</returns>
        /// 
        public static byte[] EncryptId(long id, byte[] salt, byte[] key, byte[] iv)
        {
            // Create an Aes object with the specified key and IV.
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Serialize the id first
                byte[] idBytes = BitSerialization.LongToByteArrayBE(id);

                // Create the streams used for encryption.
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
                    {
                        // first of all serialize the unique id
                        cryptoStream.Write(idBytes, 0, idBytes.Length);

                        // encrypt the salt
                        cryptoStream.Write(salt, 0, salt.Length);
                        // Writes the padding and last block before ToArray; without it the output
                        // would lack its tail. For example, an 8-byte id plus a 10-byte salt is 18
                        // bytes, padded to 32.
                        cryptoStream.FlushFinalBlock();

                        return memStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts the ID and a string from an encrypted buffer using AES symmetric encryption
        /// </summary>
        /// 
        /// <param name="data">The data to decrypt</param>
        /// <param name="key">The AES key</param>
        /// <param name="iv">The AES IV vector</param>
        /// 
        /// <returns>The decrypted long id and the string</returns>
        /// 
        public static Tuple<long?, string> DecryptIdAndStringSalt(byte[] data, byte[] key, byte[] iv)
        {
            using (Aes aesAlg = Aes.Create())
            {
                // Key and IV must be the ones used to encrypt. A wrong key usually surfaces as a
                // padding CryptographicException when the last block is read.
                aesAlg.Key = key;
                aesAlg.IV = iv;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream memStream = new MemoryStream(data))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
                    {
                        byte[] idBytes = new byte[8];
                        // The first 8 plaintext bytes are the big-endian id written by EncryptId.
                        cryptoStream.Read(idBytes, 0, idBytes.Length);
                        long? id = BitSerialization.ByteArrayToLongBE(idBytes, 0);

                        // Everything after the id is decoded as UTF-8 text, the StreamReader
                        // default.
                        using (StreamReader SR = new StreamReader(cryptoStream))
                        {
                            string salt = SR.ReadToEnd();
                            return new Tuple<long?, string>(id, salt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts the ID and a byte array from an encrypted buffer using AES symmetric encryption
        /// </summary>
        /// 
        /// <param name="data">The data to decrypt</param>
        /// <param name="key">The AES key</param>
        /// <param name="iv">The AES IV vector</param>
        /// 
        /// <returns>The decrypted long id and the byte array</returns>
        /// 
        public static Tuple<long?, byte[]> DecryptIdAndSalt(byte[] data, byte[] key, byte[] iv)
        {
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream memStream = new MemoryStream(data))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
                    {
                        byte[] idBytes = new byte[8];
                        cryptoStream.Read(idBytes, 0, idBytes.Length);
                        long? id = BitSerialization.ByteArrayToLongBE(idBytes, 0);

                        // read the salt
                        List<byte> saltList = new List<byte>();
                        // Reads byte by byte to the end of the stream, taking everything after the
                        // id. An empty salt gives an empty array.
                        int junk = cryptoStream.ReadByte();
                        while(junk != -1)
                        {
                            saltList.Add((byte)junk);
                            junk = cryptoStream.ReadByte();
                        }

                        return new Tuple<long?, byte[]>(id, saltList.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Encrypts a string using the AES symmetric algorithm
        /// </summary>
        /// 
        /// <param name="value">String to encrypt</param>
        /// <param name="key">The AES key</param>
        /// <param name="iv">The AES IV vector</param>
        /// 
        /// <returns>The encrypted data as a byte array</returns>
        /// 
        public static byte[] EncryptString(string value, byte[] key, byte[] iv)
        {
            // Create an Aes object with the specified key and IV.
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption.
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
                    {
                        // UTF-8 by default. Disposing the writer also closes cryptoStream, which
                        // flushes the final padded block.
                        using (StreamWriter SW = new StreamWriter(cryptoStream))
                        {
                            SW.Write(value);
                        }
                        // Read after the writer's disposal, so the last block is present. ToArray
                        // works on the closed MemoryStream.
                        return memStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts the specified data into a string using AES symmetric encryption
        /// </summary>
        /// 
        /// <param name="data">The data to decrypt</param>
        /// <param name="key">The AES key</param>
        /// <param name="iv">The AES IV vector</param>
        /// 
        /// <returns>The decrypted string</returns>
        /// 
        public static string DecryptString(byte[] data, byte[] key, byte[] iv)
        {
            // Create an Aes object with the specified key and IV.
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream memStream = new MemoryStream(data))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
                    {
                        // Decodes the decrypted bytes as UTF-8, matching EncryptString's writer.
                        using (StreamReader SR = new StreamReader(cryptoStream))
                        {
                            return SR.ReadToEnd();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Encrypts a byte array using the AES symmetric algorithm
        /// </summary>
        /// 
        /// <param name="value">Byte array to encrypt</param>
        /// <param name="key">The AES key</param>
        /// <param name="iv">The AES IV vector</param>
        /// 
        /// <returns>The encrypted data as a byte array</returns>
        /// 
        public static byte[] EncryptByteArray(byte[] value, byte[] key, byte[] iv)
        {

            // Create an Aes object with the specified key and IV.
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption.
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(value, 0, value.Length);
                        // PKCS7 always adds padding: 16 input bytes become 32, and 5 become 16.
                        cryptoStream.FlushFinalBlock();
                        return memStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts the specified data into a byte array using AES symmetric encryption
        /// </summary>
        /// 
        /// <param name="data">The data to decrypt</param>
        /// <param name="key">The AES key</param>
        /// <param name="iv">The AES IV vector</param>
        /// 
        /// <returns>The decrypted byte array</returns>
        /// 
        public static byte[] DecryptByteArray(byte[] data, byte[] key, byte[] iv)
        {
            // Create an Aes object with the specified key and IV.
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream memStream = new MemoryStream(data))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
                    {
                        // Plaintext is never longer than the ciphertext, so data.Length is enough
                        // space. Read may return fewer bytes than asked, hence the loop; the array
                        // is then trimmed to the count read, with padding already removed.
                        byte[] buffer = new byte[data.Length];
                        int read = 0, n;
                        while ((n = cryptoStream.Read(buffer, read, buffer.Length - read)) > 0)
                            read += n;
                        Array.Resize(ref buffer, read);

                        return buffer;
                    }
                }
            }
        }



        /// <summary>
        /// Converts a byte array to an hexadecimal string
        /// </summary>
        /// 
        /// <param name="ba">The byte array to convert</param>
        /// 
        /// <returns>Returns the hexadeximal representation of the byte array as an hexadecimal strirng</returns>
        /// 
        public static string ByteArrayToHexString(byte[] ba)
        {
            // Two lowercase hex digits per byte with no separators: {0x0A, 0xFF} gives "0aff".
            // This differs from Config's "0A-FF" format.
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        /// <summary>
        /// Converts an hexadecimal string to a byte array
        /// </summary>
        /// 
        /// <param name="hex">The hexadecimal string to convert</param>
        /// 
        /// <returns>Returns the byte array corresponding to the string</returns>
        /// 
        public static byte[] HexStringToByteArray(string hex)
        {
            // Expects an even length; with an odd length the final Substring(i, 2) throws. For
            // example, "0aff" gives {0x0A, 0xFF}.
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }


        /// <summary>
        /// Generates a pseudo-random AES 256bit key
        /// </summary>
        /// 
        /// <returns>Returns the generated random AES Key</returns>
        /// 
        public static byte[] GenerateAES256Key()
        {
            using (Aes aesAlg = Aes.Create())
            {
                // 256 bits, so the key is 32 bytes.
                aesAlg.KeySize = 256;
                aesAlg.GenerateKey();

                return aesAlg.Key;
            }
        }

        /// <summary>
        /// Generates a pseudo-random IV for AES encryption
        /// </summary>
        /// 
        /// <returns>Returns the generated IV</returns>
        /// 
        public static byte[] GenerateAES256IV()
        {
            using (Aes aesAlg = Aes.Create())
            {
                // The IV length equals the 128-bit block size, 16 bytes, whatever KeySize is set
                // to.
                aesAlg.KeySize = 256;
                aesAlg.GenerateIV();

                return aesAlg.IV;
            }
        }
    }
}
