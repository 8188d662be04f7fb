/*
 * Maps one row of the AudioFiles table through Dapper.Contrib, holding raw audio bytes, a
 * wave-format blob and the Id of the note they belong to. Unlike the signed tables, its schema has
 * no Signature column.
 */
using CalviTo.io.serialization;
using Dapper.Contrib.Extensions;
using System.Security.Cryptography;
using System.Text;
 

namespace QuadernoElettronico.storage
{
    [Table("AudioFiles")]
    public class AudioFile : ISignable
    {
        public const string TABLE_CREATION = @"create table if not exists AudioFiles
                        (Id integer primary key AUTOINCREMENT,
                         AudioData blob,
                         NoteId integer,
                         WaveFormat blob);";

        private static readonly byte[] salt = Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

        public long Id { get; set; }
        public byte[] AudioData { get; set; }

        public byte[] WaveFormat { get; set; }
        public long NoteId { get; set; }


        public bool HasValidSignature()
        {
            return true;
        }

        public void Sign()
        {
        }
    }
}
