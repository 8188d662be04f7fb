// Stand-in for TikaOnDotNet.TextExtraction (package not served): the text of a .pdf through the
// served PdfPig, of a .docx through the served Open XML SDK, one line per page or paragraph.
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using UglyToad.PdfPig;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace TikaOnDotNet.TextExtraction
{
    public class TextExtractionResult
    {
        public string Text { get; set; }
    }

    public class TextExtractor
    {
        public TextExtractionResult Extract(string filePath)
        {
            string ext = Path.GetExtension(filePath);
            string text;
            if (ext.Equals(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                using (PdfDocument pdf = PdfDocument.Open(filePath))
                {
                    text = string.Join(Environment.NewLine, pdf.GetPages().Select(p => p.Text));
                }
            }
            else if (ext.Equals(".docx", StringComparison.OrdinalIgnoreCase))
            {
                using (WordprocessingDocument doc = WordprocessingDocument.Open(filePath, false))
                {
                    text = string.Join(Environment.NewLine,
                        doc.MainDocumentPart.Document.Body.Descendants<W.Paragraph>().Select(p => p.InnerText));
                }
            }
            else
            {
                text = File.ReadAllText(filePath);
            }
            return new TextExtractionResult { Text = text };
        }
    }
}
