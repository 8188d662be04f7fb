/*
 * Maps a row of the Notebooks table through Dapper.Contrib, linking a notebook to its class
 * through ClassId and remembering the last page read. Sign hashes Id, ClassId and Name with
 * SHA-256 plus a fixed salt and stores the result in Signature. HasValidSignature recomputes that
 * hash and compares it byte by byte.
 */
using CalviTo.io.serialization;
using Dapper.Contrib.Extensions;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace QuadernoElettronico.storage
{
    [Table("Notebooks")]
    public class Notebook : ISignable
    {
        public const string TABLE_CREATION = @"create table if not exists Notebooks
                        (Id integer primary key AUTOINCREMENT,
                         Name text,
                         Icon text,
                         LastPageId integer,
                         ClassId integer,
                         Signature blob);";

        private static readonly byte[] salt = Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

        public long Id { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }  // filename
        /// <summary>
        /// id of last read page in the notebook
        /// </summary>
        public long LastPageId { get; set; }
        public long ClassId { get; set; }


        public byte[] Signature { get; set; }


        public bool HasValidSignature()
        {
            // A null Signature makes SequenceEqual throw instead of returning false; Icon and
            // LastPageId are not hashed, so updating the last read page keeps the signature valid.
            return Signature.SequenceEqual(_GetSignature());
        }

        public void Sign()
        {
            Signature = _GetSignature();
        }

        private byte[] _GetSignature()
        {
            // Fields are laid end to end without separators: Id, then ClassId, then the UTF-8
            // name, then the salt; the name Città adds 6 bytes, because à takes two.
            var idBytes = BitSerialization.LongToByteArrayBE(this.Id);
            var classIdbytes = BitSerialization.LongToByteArrayBE(this.ClassId);
            var nameBytes = Encoding.UTF8.GetBytes(this.Name == null ? "" : this.Name);
            byte[] toSign = new byte[idBytes.Length + classIdbytes.Length + nameBytes.Length + salt.Length];
            Array.Copy(idBytes, 0, toSign, 0, idBytes.Length);
            Array.Copy(classIdbytes, 0, toSign, idBytes.Length, classIdbytes.Length);
            Array.Copy(nameBytes, 0, toSign, idBytes.Length + classIdbytes.Length, nameBytes.Length);
            Array.Copy(salt, 0, toSign, idBytes.Length + classIdbytes.Length + nameBytes.Length, salt.Length);
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hashBytes = sha256.ComputeHash(toSign);
                return hashBytes;
            }
        }
    }
}
