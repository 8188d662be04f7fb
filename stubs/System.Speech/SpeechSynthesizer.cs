// Stand-in for System.Speech.Synthesis, which Mono lacks: the speech engine is a host, so each
// utterance is handed to Debian's espeak-ng in a background process. When the environment
// variable QE_SPEECH_OUT_DIR names a folder, each utterance is written there as NNNN.wav (with
// its text in NNNN.txt) instead of being played.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace System.Speech.Synthesis
{
    public enum VoiceGender
    {
        NotSet,
        Male,
        Female,
        Neutral
    }

    public class VoiceInfo
    {
        internal VoiceInfo(string name, VoiceGender gender, string language)
        {
            Name = name;
            Gender = gender;
            Language = language;
        }

        internal string Language { get; }

        public string Name { get; }

        public VoiceGender Gender { get; }
    }

    public class InstalledVoice
    {
        internal InstalledVoice(VoiceInfo voiceInfo)
        {
            VoiceInfo = voiceInfo;
        }

        public bool Enabled { get; set; } = true;

        public VoiceInfo VoiceInfo { get; }
    }

    public class SpeechSynthesizer : IDisposable
    {
        private const string kEspeak = "espeak-ng";
        private const string kOutDirVariable = "QE_SPEECH_OUT_DIR";
        private const int kDefaultWordsPerMinute = 175;

        private static List<InstalledVoice> _installedVoices;
        private static int _utteranceCounter;

        private readonly object _lock = new object();
        private readonly Queue<KeyValuePair<string, string>> _queue = new Queue<KeyValuePair<string, string>>();
        private Process _current;
        private Thread _worker;
        private int _rate;
        private int _volume = 100;
        private string _voice;

        public int Rate
        {
            get { return _rate; }
            set
            {
                if (value < -10 || value > 10)
                    throw new ArgumentOutOfRangeException(nameof(value));
                _rate = value;
            }
        }

        public int Volume
        {
            get { return _volume; }
            set
            {
                if (value < 0 || value > 100)
                    throw new ArgumentOutOfRangeException(nameof(value));
                _volume = value;
            }
        }

        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
        {
            lock (typeof(SpeechSynthesizer))
            {
                if (_installedVoices == null)
                    _installedVoices = _ReadVoices();
                return new ReadOnlyCollection<InstalledVoice>(_installedVoices);
            }
        }

        public void SelectVoice(string name)
        {
            InstalledVoice voice = GetInstalledVoices().FirstOrDefault(v => v.VoiceInfo.Name == name);
            if (voice == null)
                throw new ArgumentException("Voice not installed: " + name);
            _voice = voice.VoiceInfo.Language;
        }

        public void SelectVoiceByHints(VoiceGender gender)
        {
            InstalledVoice voice = GetInstalledVoices().FirstOrDefault(v => v.VoiceInfo.Gender == gender);
            if (voice != null)
                _voice = voice.VoiceInfo.Language;
        }

        /// <summary>
        /// Returns nothing and queues null text without complaint, whereas System.Speech returns
        /// the queued Prompt and throws ArgumentNullException for null.
        /// </summary>
        public void SpeakAsync(string textToSpeak)
        {
            lock (_lock)
            {
                _queue.Enqueue(new KeyValuePair<string, string>(_BuildArguments(textToSpeak), textToSpeak));
                if (_worker == null || !_worker.IsAlive)
                {
                    _worker = new Thread(_Work) { IsBackground = true };
                    _worker.Start();
                }
            }
        }

        public void SpeakAsyncCancelAll()
        {
            lock (_lock)
            {
                _queue.Clear();
                try
                {
                    if (_current != null && !_current.HasExited)
                        _current.Kill();
                }
                catch (Exception e) when (e is InvalidOperationException || e is System.ComponentModel.Win32Exception)
                {
                    // The process ended before or while it was stopped.
                }
            }
        }

        /// <summary>Drops what is still to be said and stops the utterance being said.</summary>
        public void Dispose()
        {
            // Unlike System.Speech, the object stays usable afterwards: later calls do not throw
            // ObjectDisposedException.
            SpeakAsyncCancelAll();
        }

        private string _BuildArguments(string text)
        {
            int wordsPerMinute = (int)(kDefaultWordsPerMinute * Math.Pow(3.0, _rate / 10.0));
            string args = string.Format(CultureInfo.InvariantCulture, "-s {0} -a {1}", wordsPerMinute, _volume);
            if (_voice != null)
                args += " -v \"" + _voice + "\"";
            return args;
        }

        private void _Work()
        {
            while (true)
            {
                Process process;
                lock (_lock)
                {
                    if (_queue.Count == 0)
                    {
                        _worker = null;
                        return;
                    }
                    KeyValuePair<string, string> item = _queue.Dequeue();
                    string args = item.Key + _OutputArguments(item.Value) + " --stdin";
                    process = _Start(args);
                    _current = process;
                    if (process != null)
                    {
                        process.StandardInput.Write(item.Value);
                        process.StandardInput.Close();
                    }
                }
                process?.WaitForExit();
                process?.Dispose();
            }
        }

        private static string _OutputArguments(string text)
        {
            string outDir = Environment.GetEnvironmentVariable(kOutDirVariable);
            if (string.IsNullOrEmpty(outDir))
                return "";
            Directory.CreateDirectory(outDir);
            string name = Path.Combine(outDir, Interlocked.Increment(ref _utteranceCounter).ToString("D4"));
            // Written aside and renamed, so a reader of the folder never holds a half-written file.
            File.WriteAllText(name + ".tmp", text);
            File.Move(name + ".tmp", name + ".txt");
            return " -w \"" + name + ".wav\"";
        }

        private static Process _Start(string args)
        {
            try
            {
                var info = new ProcessStartInfo(kEspeak, args)
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };
                return Process.Start(info);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Parses "espeak-ng --voices": Pty Language Age/Gender VoiceName File Other.
        /// </summary>
        private static List<InstalledVoice> _ReadVoices()
        {
            var voices = new List<InstalledVoice>();
            Process process = _Start("--voices");
            if (process == null)
                return voices;
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            foreach (string line in output.Split('\n').Skip(1))
            {
                string[] cols = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (cols.Length < 4)
                    continue;
                VoiceGender gender = cols[2].EndsWith("F") ? VoiceGender.Female
                    : cols[2].EndsWith("M") ? VoiceGender.Male : VoiceGender.Neutral;
                voices.Add(new InstalledVoice(new VoiceInfo(cols[3], gender, cols[1])));
            }
            return voices;
        }
    }
}
