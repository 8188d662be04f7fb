// Stand-in for NAudio's WaveOutEvent: the speaker is a device, so this one reads the provider it
// was given through to its end at real-time pace on a background thread, and when the
// environment variable QE_SPEAKER_WAV names a file, writes what it played there.
// PlaybackStopped is raised at the end or after Stop, on the synchronization context it was
// created on, as NAudio does.
using System;
using System.Threading;

namespace NAudio.Wave
{
    public class WaveOutEvent : IDisposable
    {
        private const string kOutputVariable = "QE_SPEAKER_WAV";

        private readonly SynchronizationContext _syncContext;
        private IWaveProvider _provider;
        private volatile bool _stopRequested;
        private Thread _thread;

        public event EventHandler<StoppedEventArgs> PlaybackStopped;

        public WaveOutEvent()
        {
            _syncContext = SynchronizationContext.Current;
        }

        private volatile bool _playing;

        public void Init(IWaveProvider waveProvider)
        {
            _provider = waveProvider;
        }

        public void Play()
        {
            if (_provider == null || _playing)
                return;
            _stopRequested = false;
            _playing = true;
            _thread = new Thread(_Play) { IsBackground = true };
            _thread.Start();
        }

        public void Stop()
        {
            _stopRequested = true;
        }

        public void Dispose()
        {
            _stopRequested = true;
        }

        private void _Play()
        {
            WaveFormat format = _provider.WaveFormat;
            string output = Environment.GetEnvironmentVariable(kOutputVariable);
            WaveFileWriter writer = string.IsNullOrEmpty(output) ? null : new WaveFileWriter(output, format);
            int bufferBytes = Math.Max(format.BlockAlign, format.AverageBytesPerSecond / 10);
            bufferBytes -= bufferBytes % format.BlockAlign;
            byte[] buffer = new byte[bufferBytes];
            var clock = System.Diagnostics.Stopwatch.StartNew();
            long played = 0;
            try
            {
                int read;
                while (!_stopRequested && (read = _provider.Read(buffer, 0, buffer.Length)) > 0)
                {
                    writer?.Write(buffer, 0, read);
                    played += read;
                    int wait = (int)(played * 1000 / format.AverageBytesPerSecond - clock.ElapsedMilliseconds);
                    if (wait > 0)
                        Thread.Sleep(wait);
                }
            }
            finally
            {
                writer?.Dispose();
                _playing = false;
            }
            StoppedEvent.Raise(_syncContext, PlaybackStopped, this);
        }
    }
}
