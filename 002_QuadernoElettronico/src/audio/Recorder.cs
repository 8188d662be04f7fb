/*
 * Records from a wave input device into an in-memory WAV stream and stores the result as the audio
 * of one note. Record sets up a new device, stream and writer and starts capturing. Each captured
 * buffer is appended, checked against the licence's time limit and reduced to a peak level for
 * AmplitudeAvailable. Recording ends through Stop or the limit, and the stop handler then saves
 * the bytes and format to storage, releases everything and raises RecordingStopped.
 */
using System;
using System.IO;
using NAudio.Wave;
using QuadernoElettronico.storage;

namespace QuadernoElettronico.audio;

public class Recorder {

    AppGlobals _appGlobals;

    Note _note;
    WaveInEvent? _waveIn;
    MemoryStream? _memStream;
    WaveFileWriter? _writer;

    public event EventHandler? RecordingStopped;
    public event EventHandler<float>? AmplitudeAvailable;

    public Recorder( Note note, AppGlobals appGlobals ) {
        _note = note;
        _appGlobals = appGlobals;
    }

    public void Record() {

        // The device replaced here no longer delivers data or reports its stop into the new recording.
        if( _waveIn != null ) {
            _waveIn.DataAvailable -= _OnDataAvailable;
            _waveIn.RecordingStopped -= _OnRecordingStopped;
        }
        _waveIn?.Dispose();
        _waveIn = new WaveInEvent();
        _waveIn.DataAvailable += _OnDataAvailable;
        _waveIn.RecordingStopped += _OnRecordingStopped;

        // The writer finishes its header in the stream, so it is released before the stream.
        _writer?.Dispose();
        _memStream?.Dispose();
        _memStream = new MemoryStream();
        _writer = new WaveFileWriter( _memStream, _waveIn.WaveFormat );

        _waveIn.StartRecording();
    }

    public void Stop() {
        _waveIn?.StopRecording();
    }

    void _OnDataAvailable( Object? sender, WaveInEventArgs e ) {
        _writer.Write( e.Buffer, 0, e.BytesRecorded  );
        // Compares bytes written with bytes per second times the allowed seconds: at 16000 bytes
        // per second and a 60-second limit, recording stops once more than 960000 bytes are
        // written, and the buffer that crossed the limit is kept.
        if (_writer.Position > _waveIn.WaveFormat.AverageBytesPerSecond * _appGlobals.Licence.MaxRecordingSecs ) {
            _waveIn.StopRecording();
        }

        float amplitude = 0;

        // Reads the buffer as 16-bit little-endian samples and keeps the largest absolute value
        // scaled to 0..1; the bytes 0x00 0x80 give -32768, which scales to 1.0.
        for (int i = 0; i < e.BytesRecorded; i += 2) {
            short sample = (short)((e.Buffer[i + 1] << 8) | e.Buffer[i]);
            float sampleValue = sample/ 32768f;
            if( sampleValue < 0 ) sampleValue = -sampleValue;
            if( sampleValue > amplitude ) amplitude = sampleValue;
        }

        AmplitudeAvailable?.Invoke( this, amplitude );
    }

    void _OnRecordingStopped( Object? sender, StoppedEventArgs e ) {

        // One audio row per note is reused: an existing row is overwritten, otherwise a new row is
        // inserted and linked to the note before the data is stored.
        AudioFile? audioFile = _appGlobals.Storage.GetAudioFileByNoteId( _note.Id );
        if( audioFile == null ) {
            audioFile = _appGlobals.Storage.GetNewAudioFile();
            audioFile.NoteId = _note.Id;
            _appGlobals.Storage.Update( audioFile );
        }
        audioFile.AudioData = _memStream.ToArray();
        using( var mem = new MemoryStream() ) {
            using( var binWriter = new BinaryWriter(mem) ) {
                // Serialize writes the format in the layout that Player reads back with the
                // WaveFormat BinaryReader constructor.
                _waveIn.WaveFormat.Serialize(binWriter);
                audioFile.WaveFormat = mem.ToArray();
            }
        }

        _appGlobals.Storage.Update( audioFile );

        _writer?.Dispose();
        _writer = null;
        _waveIn?.Dispose();
        _waveIn = null;
        _memStream.Dispose();
        _memStream = null;

        RecordingStopped?.Invoke(this, null);
    }


}
