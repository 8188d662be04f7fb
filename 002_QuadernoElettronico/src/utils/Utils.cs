using QuadernoElettronico.storage;
using System.Collections.Generic;
using System.Linq;
using System.Speech.Synthesis;
using Newtonsoft.Json;

namespace QuadernoElettronico.utils
{
    class Utils
    {
        /// <summary>
        /// Only enabled voices are returned, so disabled ones are never offered.
        /// </summary>
        public static List<InstalledVoice> GetEnabledVoices()
        {
            System.Collections.ObjectModel.ReadOnlyCollection<InstalledVoice> installedVoices =
                new SpeechSynthesizer().GetInstalledVoices();

            return installedVoices.Where(x => x.Enabled).ToList();
        }
    }
}
