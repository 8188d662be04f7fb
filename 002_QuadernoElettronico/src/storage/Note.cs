/*
 * Maps a row of the Notes table through Dapper.Contrib: a note at a given Position on the page
 * whose Id is PageId, together with its text. The Notes schema has no Signature column, so nothing
 * from the signing interface is persisted for a note.
 */
using CalviTo.io.serialization;
using Dapper.Contrib.Extensions;
using System.Security.Cryptography;
using System.Text;
 

namespace QuadernoElettronico.storage
{
    [Table("Notes")]
    public class Note : ISignable
    {
        public const string TABLE_CREATION = @"create table if not exists Notes
                        (Id integer primary key AUTOINCREMENT,
                         Position integer,
                         Text text,
                         PageId integer);";

        private static readonly byte[] salt = Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

        public long Id { get; set; }
        public int Position { get; set; }
        /// <summary>
        /// Testo associato all'iniziale della nota
        /// </summary>
        public string Text { get; set; }
        public long PageId { get; set; }


        public bool HasValidSignature()
        {
            return true;
        }

        public void Sign()
        {
        }
    }
}
