// Stand-in for NAudio's WaveInEvent: the microphone is a device, so this one delivers 16-bit PCM
// buffers at real-time pace on a background thread, read (looping) from the WAV file that the
// environment variable QE_MIC_WAV names, or a quiet 440 Hz tone when none is set.
// RecordingStopped is raised on the synchronization context it was created on, as NAudio does.
using System;
using System.IO;
using System.Threading;

namespace NAudio.Wave
{
    public class WaveInEvent : IDisposable
    {
        private const string kSourceVariable = "QE_MIC_WAV";
        private const int kBufferMilliseconds = 100;

        private readonly SynchronizationContext _syncContext;
        private readonly byte[] _source;
        private volatile bool _stopRequested;
        private Thread _thread;

        public event EventHandler<WaveInEventArgs> DataAvailable;
        public event EventHandler<StoppedEventArgs> RecordingStopped;

        public WaveInEvent()
        {
            _syncContext = SynchronizationContext.Current;
            string file = Environment.GetEnvironmentVariable(kSourceVariable);
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                using (var reader = new WaveFileReader(file))
                {
                    WaveFormat = reader.WaveFormat;
                    _source = new byte[reader.Length];
                    int read = reader.Read(_source, 0, _source.Length);
                    Array.Resize(ref _source, read);
                }
            }
            else
            {
                WaveFormat = new WaveFormat(8000, 16, 1);
                _source = new byte[WaveFormat.AverageBytesPerSecond];
                for (int i = 0; i < _source.Length / 2; i++)
                {
                    short sample = (short)(3000 * Math.Sin(2 * Math.PI * 440 * i / WaveFormat.SampleRate));
                    _source[2 * i] = (byte)sample;
                    _source[2 * i + 1] = (byte)(sample >> 8);
                }
            }
        }

        public WaveFormat WaveFormat { get; set; }


        public void StartRecording()
        {
            _stopRequested = false;
            _thread = new Thread(_Record) { IsBackground = true };
            _thread.Start();
        }

        public void StopRecording()
        {
            _stopRequested = true;
        }

        public void Dispose()
        {
            _stopRequested = true;
        }

        private void _Record()
        {
            int bufferBytes = WaveFormat.AverageBytesPerSecond * kBufferMilliseconds / 1000;
            bufferBytes -= bufferBytes % WaveFormat.BlockAlign;
            int position = 0;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            long delivered = 0;
            while (!_stopRequested && _source.Length > 0)
            {
                long due = (delivered + bufferBytes) * 1000 / WaveFormat.AverageBytesPerSecond;
                int wait = (int)(due - clock.ElapsedMilliseconds);
                if (wait > 0)
                    Thread.Sleep(wait);
                if (_stopRequested)
                    break;
                byte[] buffer = new byte[bufferBytes];
                for (int i = 0; i < bufferBytes; i++)
                {
                    buffer[i] = _source[position];
                    position = (position + 1) % _source.Length;
                }
                delivered += bufferBytes;
                DataAvailable?.Invoke(this, new WaveInEventArgs(buffer, bufferBytes));
            }
            StoppedEvent.Raise(_syncContext, RecordingStopped, this);
        }
    }

    /// <summary>
    /// Raises a stopped event on the synchronization context its device was created on, or on
    /// the calling thread when there was none, as NAudio does.
    /// </summary>
    internal static class StoppedEvent
    {
        public static void Raise(SynchronizationContext context, EventHandler<StoppedEventArgs> handler, object sender)
        {
            if (handler == null)
                return;
            if (context == null)
                handler(sender, new StoppedEventArgs());
            else
                context.Post(_ => handler(sender, new StoppedEventArgs()), null);
        }
    }
}
