/*
 * Maps a row of the Pages table through Dapper.Contrib: a page of the notebook given by
 * NotebookId, with its number, type, grade, text and image bytes. Sign stores a SHA-256 hash of
 * Id, NotebookId and Name plus a fixed salt in Signature. HasValidSignature recomputes and
 * compares that hash, so Sign must follow any change to those three fields.
 */
using CalviTo.io.serialization;
using Dapper.Contrib.Extensions;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
 

namespace QuadernoElettronico.storage
{
    [Table("Pages")]
    public class Page : ISignable
    {
        public const string TABLE_CREATION = @"create table if not exists Pages 
                        (Id integer primary key AUTOINCREMENT, 
                         Name text, 
                         Type text,
                         Grade text,
                         Text text,
                         NotebookId integer,
                         PageNumber integer,
                         ImageData blob,
                         Signature blob);";

        private static readonly byte[] salt = Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");


        public long Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Must be one of the strings defined in QEConstants class
        /// </summary>
        public string Type { get; set; }
        public string Grade { get; set; }
        public byte[] ImageData { get; set; }


        public long NotebookId { get; set; }
        public int PageNumber { get; set; }
        public string Text { get; set; }
        public byte[] Signature { get; set; }

        public bool HasValidSignature()
        {
            // Throws when Signature is null, because SequenceEqual rejects a null source; Text,
            // Grade and ImageData are outside the hash, so editing page text does not break the
            // signature.
            return Signature.SequenceEqual(_GetSignature());
        }

        public void Sign()
        {
            Signature = _GetSignature();
        }

        private byte[] _GetSignature()
        {
            var idBytes = BitSerialization.LongToByteArrayBE(this.Id);
            var notebookIdBytes = BitSerialization.LongToByteArrayBE(this.NotebookId);
            // A null Name is hashed as an empty string, so null and empty names give the same
            // signature.
            var nameBytes = Encoding.UTF8.GetBytes(this.Name == null ? "" : this.Name);
            byte[] toSign = new byte[idBytes.Length + notebookIdBytes.Length + nameBytes.Length + salt.Length];
            Array.Copy(idBytes, 0, toSign, 0, idBytes.Length);
            Array.Copy(notebookIdBytes, 0, toSign, idBytes.Length, notebookIdBytes.Length);
            Array.Copy(nameBytes, 0, toSign, idBytes.Length + notebookIdBytes.Length, nameBytes.Length);
            Array.Copy(salt, 0, toSign, idBytes.Length + notebookIdBytes.Length + nameBytes.Length, salt.Length);
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hashBytes = sha256.ComputeHash(toSign);
                return hashBytes;
            }
        }
    }
}
