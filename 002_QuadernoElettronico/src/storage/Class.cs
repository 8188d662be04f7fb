/*
 * Maps a row of the Classes table through Dapper.Contrib and guards it with a SHA-256 hash over
 * its Id and Name. Sign stores that hash in Signature, and HasValidSignature recomputes it and
 * compares byte by byte. Sign must therefore be called after the last change to Id or Name.
 */
using CalviTo.io.serialization;
using Dapper.Contrib.Extensions;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace QuadernoElettronico.storage
{
    [Table("Classes")]
    public class Class : ISignable
    {
        public const string TABLE_CREATION = @"create table if not exists Classes
                        (Id integer primary key AUTOINCREMENT,
                         Name text,
                         Icon text,
                         Signature blob);";

        private static readonly byte[] salt = Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

        public long Id { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }  // filename

        public byte[] Signature { get; set; }



        public bool HasValidSignature()
        {
            // Throws rather than returning false when Signature is null, since SequenceEqual
            // rejects a null source; Icon is not hashed, so changing it keeps the signature valid.
            return Signature.SequenceEqual(_GetSignature());
        }

        public void Sign()
        {
            Signature = _GetSignature();
        }

        private byte[] _GetSignature()
        {
            var idBytes = BitSerialization.LongToByteArrayBE(this.Id);
            var nameBytes = Encoding.UTF8.GetBytes(this.Name == null ? "" : this.Name);
            byte[] toSign = new byte[idBytes.Length + nameBytes.Length + salt.Length];
            Array.Copy(idBytes, 0, toSign, 0, idBytes.Length);
            Array.Copy(nameBytes, 0, toSign, idBytes.Length, nameBytes.Length);
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hashBytes = sha256.ComputeHash(toSign);
                return hashBytes;
            }
        }
    }
}
