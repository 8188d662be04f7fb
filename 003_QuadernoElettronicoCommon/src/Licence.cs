/*
 * Describes a licence made of usage limits and five class flags, tied to a machine id and a date,
 * kept as JSON in a file and protected by an RSA signature. ToMessage flattens the signed fields
 * into one string. SignLicence signs the UTF-8 bytes of that string with a private key and stores
 * the result in Signature. CheckSignature rebuilds the same string and verifies Signature against
 * it with a public key. GetLicence loads a Licence from the default file or from a given one. The
 * fields must be final before signing, since a later change to any of them makes CheckSignature
 * return false.
 */
using CalviTo.crypto.rsa;
using CalviTo.system;
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace QuadernoElettronico.Common
{
    public class Licence
    {
        public Licence()
        {
        }

        [JsonProperty("max-notes-per-page")]
        public int MaxNotesPerPage { get; set; } = 0;

        [JsonProperty("max-pages")]
        public int MaxPages { get; set; } = 0;

        [JsonProperty("max-notebooks")]
        public int MaxNotebooks { get; set; } = 0;

        [JsonProperty("max-recording-secs")]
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

        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("machine-id")]
        public string MachineId { get; set; }

        /// <summary>
        /// Left out of ToMessage, so it can be set after signing without changing the signed text;
        /// Json.NET writes it as a base64 string.
        /// </summary>
        [JsonProperty("signature")]
        public byte[] Signature { get; set; }

        /// <summary>
        /// A relative name, so the parameterless GetLicence resolves it against the process's
        /// current working directory.
        /// </summary>
        public static string LICENCE_FILENAME = "licence.lcc";

        public string ToJson()
        {
            var ret = JsonConvert.SerializeObject(this);
            return ret;
        }

        /// <summary>
        /// Appends the fields in a fixed order with no separators, using each value's ToString: the
        /// DateTime in the current culture's format and bools as True or False. For example,
        /// MaxPages 12 followed by MaxNotebooks 3 gives "123". Signing and checking must produce
        /// the same string, so the order and the date formatting have to match on both sides.
        /// </summary>
        public string ToMessage()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Date);
            sb.Append(MachineId);
            sb.Append(MaxNotesPerPage);
            sb.Append(MaxPages);
            sb.Append(MaxNotebooks);
            sb.Append(MaxRecordingSecs);
            sb.Append(Classe1);
            sb.Append(Classe2);
            sb.Append(Classe3);
            sb.Append(Classe4);
            sb.Append(Classe5);
            return sb.ToString();
        }

        /// <summary>
        /// Returns true only when the RSA object initialises and SignData gives a non-null result.
        /// On any failure Signature keeps its previous value, and any exception is caught and
        /// reported as false.
        /// </summary>
        public bool SignLicence(string privateKey)
        {
            bool ret = false;
            try
            {
                RSA rsa = new RSA(privateKey);
                rsa.Initialize();
                if (rsa.Initialized)
                {
                    string message = this.ToMessage();
                    byte[] messageBytes = System.Text.Encoding.UTF8.GetBytes(message);
                    byte[] signed = rsa.SignData(messageBytes);
                    if (signed != null) {
                        this.Signature = signed;
                        ret = true;
                    }
                }
            }
            catch 
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Recomputes the message from the current field values and verifies the stored Signature
        /// against it. Any exception, including one from a missing key or a missing signature, is
        /// caught and gives false.
        /// </summary>
        public bool CheckSignature(string publicKey)
        {
            bool ret = false;
            try
            {
                RSA rsa = new RSA(publicKey);
                rsa.Initialize();
                if (rsa.Initialized)
                {
                    string message = this.ToMessage();
                    byte[] messageBytes = System.Text.Encoding.UTF8.GetBytes(message);
                    ret = rsa.VerifySignature(messageBytes, this.Signature);
                }
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Each check is separate, but the five constants are distinct, so at most one branch sets
        /// the result. Matching is ordinal and case-sensitive, so "classe prima" gives false, any
        /// unknown name gives false, and a null name throws.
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
        /// Any read or JSON error is caught and gives null, so callers must test for null instead
        /// of catching. The signature is not checked here.
        /// </summary>
        public static Licence GetLicence()
        {
            Licence licence = null;
            try
            {
                string fileContents = File.ReadAllText(LICENCE_FILENAME);
                licence = JsonConvert.DeserializeObject<Licence>(fileContents);
            }
            catch 
            {
                licence = null;
            }
            return licence;
        }

        /// <summary>
        /// Behaves like the parameterless overload but reads the given path.
        /// </summary>
        public static Licence GetLicence(string filename)
        {
            Licence licence = null;
            try
            {
                string fileContents = File.ReadAllText(filename);
                licence = JsonConvert.DeserializeObject<Licence>(fileContents);
            }
            catch
            {
                licence = null;
            }
            return licence;
        }

        public static string GetMachineId()
        {
            string ret = SystemInfo.GetCombinedIds();
            return ret;
        }
    }
}
