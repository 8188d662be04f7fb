/*
 * Holds the same usage limits and class flags as Licence, without a date, machine id or signature,
 * and converts them to and from JSON. IsClassEnabled maps one of the class-name constants to the
 * matching flag.
 */
using System;
using Newtonsoft.Json;

namespace QuadernoElettronico.Common
{
    public class Permissions
    {
        /// <summary>
        /// These JSON names use underscores where Licence uses hyphens, so the limit fields of a
        /// licence file do not map onto this class, while the classe flags do.
        /// </summary>
        [JsonProperty("max_notes_per_page")]
        public int MaxNotesPerPage { get; set; } = 0;

        [JsonProperty("max_pages")]
        public int MaxPages { get; set; } = 0;

        [JsonProperty("max_notebooks")]
        public int MaxNotebooks { get; set; } = 0;

        [JsonProperty("max_recording_secs")]
        public int MaxRecordingSecs { get; set; } = 0;

        [JsonProperty("classe1")]
        public bool Classe1 { get; set; } = false;

        [JsonProperty("classe2")]
        public bool Classe2 { get; set; } = false;

        [JsonProperty("classe3")]
        public bool Classe3 { get; set; } = false;

        [JsonProperty("classe4")]
        public bool Classe4 { get; set; } = false;

        [JsonProperty("classe5")]
        public bool Classe5 { get; set; } = false;

        public string Serialize()
        {
            var ret = JsonConvert.SerializeObject(this);
            return ret;
        }

        /// <summary>
        /// Follows the same rules as Licence.IsClassEnabled: ordinal matching, false for an unknown
        /// name, and an exception for a null name.
        /// </summary>
        public bool IsClassEnabled(string className)
        {
            bool ret = false;
            if (className.Equals(Constants.CLASSE_PRIMA))
            {
                ret = this.Classe1;
            }
            if (className.Equals(Constants.CLASSE_SECONDA))
            {
                ret = this.Classe2;
            }
            if (className.Equals(Constants.CLASSE_TERZA))
            {
                ret = this.Classe3;
            }
            if (className.Equals(Constants.CLASSE_QUARTA))
            {
                ret = this.Classe4;
            }
            if (className.Equals(Constants.CLASSE_QUINTA))
            {
                ret = this.Classe5;
            }
            return ret;
        }

        /// <summary>
        /// Unlike Licence.GetLicence, this does not catch errors, so malformed JSON makes the
        /// exception reach the caller.
        /// </summary>
        public static Permissions Deserialize(string data)
        {
            return JsonConvert.DeserializeObject<Permissions>(data);
        }
    }
}
