/*
 * Maps a row of the Registers table, a key/value store whose Key column is UNIQUE, through
 * Dapper.Contrib. Sign hashes Id, Key and Value with SHA-256 plus a fixed salt into Signature.
 * HasValidSignature recomputes that hash and compares it byte by byte, so any change to Value
 * needs a new Sign.
 */
using CalviTo.io.serialization;
using Dapper.Contrib.Extensions;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
 

namespace QuadernoElettronico.storage
{
    [Table("Registers")]
    public class Register : ISignable
    {
        /// <summary>
        /// Inserting a second row with an existing Key fails at the database because of the UNIQUE
        /// constraint.
        /// </summary>
        public const string TABLE_CREATION = @"create table if not exists Registers
                        (Id integer primary key AUTOINCREMENT,
                         Key text UNIQUE,
                         Value text,
                         Signature blob);";

        private static readonly byte[] salt = Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

        public long Id { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public byte[] Signature { get; set; }

        public bool HasValidSignature()
        {
            return Signature.SequenceEqual(_GetSignature());
        }

        public void Sign()
        {
            Signature = _GetSignature();
        }

        private byte[] _GetSignature()
        {
            var idBytes = BitSerialization.LongToByteArrayBE(this.Id);
            // A null Key or Value is hashed as an empty string; the byte form of Id comes first,
            // then Key, Value and salt, with no separators between them.
            var keyBytes = Encoding.UTF8.GetBytes(this.Key == null ? "" : this.Key);
            var valueBytes = Encoding.UTF8.GetBytes(this.Value == null ? "" : this.Value);
            byte[] toSign = new byte[idBytes.Length + keyBytes.Length + valueBytes.Length + salt.Length];
            Array.Copy(idBytes, 0, toSign, 0, idBytes.Length);
            Array.Copy(keyBytes, 0, toSign, idBytes.Length, keyBytes.Length);            
            Array.Copy(valueBytes, 0, toSign, idBytes.Length + keyBytes.Length, valueBytes.Length);            
            Array.Copy(salt, 0, toSign, idBytes.Length + keyBytes.Length + valueBytes.Length, salt.Length);
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hashBytes = sha256.ComputeHash(toSign);
                return hashBytes;
            }
        }
    }

}
