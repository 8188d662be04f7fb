/*
 * Lets the user pick a text, Word or PDF file and returns its plain text. Both entry points show
 * the file dialog first. ImportText then reads the file on the calling thread and returns the
 * text, while ImportTextAsync reads it on a new thread and reports through ImportingStarted and
 * ImportingFinished. The file type is chosen by extension: plain text files are read directly and
 * the other two go through a Tika text extractor.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace QuadernoElettronico.importer;

public class TextImporter {

    public event EventHandler<string>? ImportingStarted;
    public event EventHandler<string>? ImportingFinished;

    string? _filename = null;

    public TextImporter() {
    }

    /// <summary>
    /// Returns an empty string when the dialog is cancelled or the extension is not recognised;
    /// read errors reach the caller.
    /// </summary>
    public String ImportText() {
        _SelectFile();
        return _ImportFile();
    }

    /// <summary>
    /// ImportingFinished is raised on the worker thread, so handlers that touch controls must
    /// marshal back to the UI thread; a cancelled dialog raises neither event.
    /// </summary>
    public void ImportTextAsync() {
        _SelectFile();
        if( _filename != null ) {
            ImportingStarted?.Invoke(this, _filename);
            var t = new Thread( _ImportAsync );
            t.Start();
        }
    }

    void _SelectFile() {
        
        // Cleared first so that a cancelled dialog does not reuse the previous selection.
        _filename = null;
        using( var fd = new OpenFileDialog() ) {
            fd.Filter = "Files riconosciuti|*.txt;*.docx;*.pdf";
            fd.FilterIndex = 0;
            if( fd.ShowDialog() == DialogResult.OK ) {
                _filename = fd.FileName;
            }
        }
    }

    /// <summary>
    /// A file that cannot be read or extracted imports no text instead of ending the program.
    /// </summary>
    void _ImportAsync() {

        var s = "";
        try {
            s = _ImportFile();
        } catch( Exception ) {
        }
        ImportingFinished?.Invoke(this, s);
    }

    String _ImportFile() {

        var result = "";

        if( _filename != null ) {
            var ft = _GetFileType(_filename);
            switch( ft ) {
                case FileType.Txt:
                    result = _ImportTxt(_filename);
                    break;
                case FileType.Docx:
                    result = _ImportDocx(_filename);
                    break;
                case FileType.Pdf:
                    result = _ImportPdf(_filename);
                    break;
                case FileType.Unknown:
                    break;
            }
        }

        return result;
    }

    String _ImportPdf( String filename ) {

        var textExtractor = new TikaOnDotNet.TextExtraction.TextExtractor();
        var extractionResult = textExtractor.Extract(filename);

        return extractionResult.Text;
    }

    String _ImportDocx( String filename ) {
     
         var textExtractor = new TikaOnDotNet.TextExtraction.TextExtractor();
        var extractionResult = textExtractor.Extract(filename);

        return extractionResult.Text;
    }

    String _ImportTxt( String filename ) {

        var text = File.ReadAllText(filename);
        return text;
    }

enum FileType {
    Txt,
    Docx,
    Pdf,
    Unknown
}

    /// <summary>
    /// Extensions are compared case-insensitively, so "Notes.PDF" maps to Pdf; a name without an
    /// extension stays Unknown.
    /// </summary>
    FileType _GetFileType( string filename ) {

        var result = FileType.Unknown;
        string ext = System.IO.Path.GetExtension(filename);
        if( ext.Equals(".txt", StringComparison.OrdinalIgnoreCase) ) {
            result = FileType.Txt;
        }
        if( ext.Equals(".docx", StringComparison.OrdinalIgnoreCase) ) {
            result = FileType.Docx;
        }
        if( ext.Equals(".pdf", StringComparison.OrdinalIgnoreCase) ) {
            result = FileType.Pdf;
        }
        

        return result;
    }

}
