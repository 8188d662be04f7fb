/*
 * Holds the user options that are stored as JSON, with short property names set by JsonProperty.
 * CopyOptions makes a field-by-field duplicate that can be edited without touching the original.
 */
using Newtonsoft.Json;

namespace QuadernoElettronico
{
    public class Options
    {
        public Options()
        {

        }

        /// <summary>
        /// Each new instance gets a random GUID string. Deserializing JSON that has no "pwd" keeps
        /// that random value.
        /// </summary>
        [JsonProperty("pwd")]
        public string AdminPassword { get; set; } = System.Guid.NewGuid().ToString();

        [JsonProperty("vrate")]
        public int VoiceRate { get; set; } = 0;

        [JsonProperty("vvolume")]
        public int VoiceVolume { get; set; } = 100;

        [JsonProperty("selectedvoice")]
        public string SelectedVoice { get; set; } = "";

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        public Options CopyOptions()
        {
            Options o = new Options();

            o.AdminPassword = this.AdminPassword;
            o.VoiceRate = this.VoiceRate;
            o.VoiceVolume = this.VoiceVolume;
            o.SelectedVoice = this.SelectedVoice;

            return o;
        }

        /// <summary>
        /// Properties missing from the JSON keep the defaults set above.
        /// </summary>
        public static Options Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<Options>(json);
        }
    }
}
