/*
 * Returns the installed speech voices that are enabled, using a SpeechSynthesizer that is disposed
 * right after it lists them.
 */
using QuadernoElettronico.storage;
using System.Collections.Generic;
using System.Linq;
using System.Speech.Synthesis;
using Newtonsoft.Json;

namespace QuadernoElettronico.utils
{
    class Utils
    {
        public static List<InstalledVoice> GetEnabledVoices()
        {
            SpeechSynthesizer synthesizer = new SpeechSynthesizer();
            System.Collections.ObjectModel.ReadOnlyCollection<InstalledVoice> installedVoices =
                synthesizer.GetInstalledVoices();
            synthesizer.Dispose();

            // The filter runs on the list already fetched, after the synthesizer is disposed.
            return installedVoices.Where(x => x.Enabled).ToList();
        }
    }
}
