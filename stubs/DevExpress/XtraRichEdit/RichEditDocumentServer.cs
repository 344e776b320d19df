// Stand-in for the DevExpress Word processing server, on Open XML SDK (.docx). An encrypted .docx
// is decrypted with the password that EncryptedFilePasswordRequested gives. ExportToPdf stands in
// for a renderer: it writes the paragraphs' text as lines.
using System;
using System.IO;
using System.Threading.Tasks;
using DocumentFormat.OpenXml.Packaging;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace DevExpress.XtraRichEdit
{
    public delegate void EncryptedFilePasswordRequestedEventHandler(object sender, EncryptedFilePasswordRequestedEventArgs e);

    public delegate void CalculateDocumentVariableEventHandler(object sender, CalculateDocumentVariableEventArgs e);

    public class EncryptedFilePasswordRequestedEventArgs : EventArgs
    {
        public string Password { get; set; }

        public bool Handled { get; set; }
    }

    public class RichEditDocumentServer : IDisposable
    {
        public event EncryptedFilePasswordRequestedEventHandler EncryptedFilePasswordRequested;

        public event CalculateDocumentVariableEventHandler CalculateDocumentVariable;

        public Document Document { get; private set; }

        /// <summary>
        /// Gives false for a file that is no readable .docx, or an encrypted one without the right password.
        /// </summary>
        public bool LoadDocument(string path)
        {
            try
            {
                byte[] data = File.ReadAllBytes(path);
                if (AgileEncryption.IsEncrypted(data))
                {
                    var args = new EncryptedFilePasswordRequestedEventArgs();
                    EncryptedFilePasswordRequested?.Invoke(this, args);
                    if (!args.Handled || args.Password == null)
                    {
                        return false;
                    }
                    // A wrong password makes Decrypt throw, and the catch below turns that into
                    // false after a single request; DevExpress instead raises
                    // EncryptedFilePasswordCheckFailed and can ask again.
                    data = AgileEncryption.Decrypt(data, args.Password);
                }
                var stream = new MemoryStream();
                stream.Write(data);
                var package = WordprocessingDocument.Open(stream, true);
                if (package.MainDocumentPart?.Document?.Body == null)
                {
                    package.Dispose();
                    return false;
                }
                Document?.Dispose();
                Document = new Document(package, e => CalculateDocumentVariable?.Invoke(this, e));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public Task<bool> LoadDocumentAsync(string path) => Task.Run(() => LoadDocument(path));

        public Task SaveDocumentAsync(string path, DocumentFormat format) => Task.Run(() => Document.SaveDocument(path, format));

        public void ExportToPdf(string path)
        {
            var builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            PdfPageBuilder page = builder.AddPage(PageSize.A4);
            double y = page.PageSize.Top - 50;
            foreach (string line in Document.ParagraphTexts())
            {
                if (y < 50)
                {
                    page = builder.AddPage(PageSize.A4);
                    y = page.PageSize.Top - 50;
                }
                // Lines are never wrapped, so a long paragraph runs past the right edge of the A4
                // page; DevExpress lays the document out with its formatting and wrapping.
                page.AddText(line, 11, new PdfPoint(50, y), font);
                y -= 15;
            }
            File.WriteAllBytes(path, builder.Build());
        }

        public Task ExportToPdfAsync(string path) => Task.Run(() => ExportToPdf(path));

        public void Dispose() => Document?.Dispose();
    }

    /// <summary>
    /// A document format by its id; ToString gives the id.
    /// </summary>
    public class DocumentFormat
    {
        private static readonly string[] Names = ["Undefined", "PlainText", "Rtf", "Html", "OpenXml", "Mht", "WordML", "OpenDocument", "Xaml", "ePub", "Doc", "Pdf", "Docm", "Dotx", "Dotm", "Dot", "FlatOpc", "FlatOpcTemplate", "FlatOpcMacroEnabled", "FlatOpcMacroEnabledTemplate"];

        public DocumentFormat(int id)
        {
            Id = id;
        }

        internal int Id { get; }

        internal string Name => Id >= 0 && Id < Names.Length ? Names[Id] : Id.ToString();

        public override string ToString() => Id.ToString();
    }
}
