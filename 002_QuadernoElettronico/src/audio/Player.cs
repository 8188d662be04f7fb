/*
 * Plays back the recording stored for one note. Play loads the note's audio row, rebuilds its wave
 * format and starts a fresh output device over the raw sample bytes. Stop only asks the device to
 * stop, and the stop handler then releases the device and stream and raises PlaybackStopped.
 * Calling Play when the note has no stored audio does nothing.
 */
using System;
using System.IO;
using NAudio.Wave;
using QuadernoElettronico.storage;

namespace QuadernoElettronico.audio;

public class Player {

    Note _note;
    AppGlobals _appGlobals;

    WaveOutEvent? _waveOut = null;
    RawSourceWaveStream? _sourceStream = null;

    public event EventHandler PlaybackStopped;

    public Player( Note note, AppGlobals appGlobals ) {
        _note = note;
        _appGlobals = appGlobals;
    }

    public void Play() {

        AudioFile? audioFile = _appGlobals.Storage.GetAudioFileByNoteId( _note.Id );
        if( audioFile != null ) {
            // The device replaced here no longer reports its stop, which would release the new one.
            if( _waveOut != null ) _waveOut.PlaybackStopped -= _PlaybackStopped;
            _waveOut?.Dispose();
            _waveOut = new WaveOutEvent();
            _waveOut.PlaybackStopped += _PlaybackStopped;

            _sourceStream?.Dispose();

            using (var mem = new MemoryStream()) {
                using (var writer = new BinaryWriter(mem)) {
                    // The stored format blob is the bytes Recorder wrote with
                    // WaveFormat.Serialize, so putting it in a stream and reading it back with the
                    // BinaryReader constructor rebuilds the same format.
                    writer.Write(audioFile.WaveFormat);

                    using (var reader = new BinaryReader(mem)) {
                        mem.Seek(0, SeekOrigin.Begin);
                        var format = new WaveFormat(reader);
                        _sourceStream = new RawSourceWaveStream(audioFile.AudioData, 0,
                            audioFile.AudioData.Length, format);
                        _waveOut.Init(_sourceStream);
                    }
                }
            }

            _waveOut.Play();
        }
    }

    public void Stop() {
        _waveOut?.Stop();
    }

    /// <summary>
    /// Runs both for a requested stop and when the data runs out; listeners get a null EventArgs.
    /// </summary>
    void _PlaybackStopped( Object? sender, StoppedEventArgs e ) {
        
        _waveOut.Dispose();
        _waveOut = null;

        _sourceStream.Dispose();
        _sourceStream = null;

        PlaybackStopped?.Invoke(this, null);
    }
}
