// Stand-in for the DevExpress PDF processor: loads and saves with PDFsharp, reads text and images
// with PdfPig.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PdfSharp.Pdf.IO;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;
using SharpDocument = PdfSharp.Pdf.PdfDocument;

namespace DevExpress.Pdf
{
    /// <summary>
    /// Loads a PDF from a path into memory and keeps its bytes and password, so that Text and
    /// GetImages reopen those bytes with PdfPig while edits, attachments and saves go through the
    /// PDFsharp document wrapped in Document.
    /// </summary>
    public class PdfDocumentProcessor : IDisposable
    {
        private byte[] loadedData;
        private string loadedPassword;

        public event EventHandler<PdfPasswordRequestedEventArgs> PasswordRequested;

        public PdfDocument Document { get; private set; }

        /// <summary>
        /// The file is read into memory, so it is never held open.
        /// </summary>
        public void LoadDocument(string path, bool detachStream = false)
        {
            // The file is always read into memory and detachStream is ignored here, whereas
            // DevExpress keeps the file open unless detachStream is true.
            byte[] data = File.ReadAllBytes(path);
            string password = null;
            SharpDocument document;
            try
            {
                document = PdfReader.Open(new MemoryStream(data), PdfDocumentOpenMode.Modify);
            }
            catch (PdfReaderException)
            {
                var args = new PdfPasswordRequestedEventArgs();
                PasswordRequested?.Invoke(this, args);
                password = args.PasswordString;
                document = OpenWithPassword(data, password);
            }
            Document = new PdfDocument(document);
            loadedData = data;
            loadedPassword = password;
        }

        public void CreateEmptyDocument()
        {
            Document = new PdfDocument(new SharpDocument());
            loadedData = null;
        }

        public void AppendDocument(string path)
        {
            using SharpDocument source = PdfReader.Open(path, PdfDocumentOpenMode.Import);
            AppendPages(Document.Inner, source);
        }

        public void SaveDocument(string path, bool detachStream = false) => Save(path);

        public void SaveDocument(string path, PdfSaveOptions options, bool detachStream = false)
        {
            options.EncryptionOptions?.ApplyTo(Document.Inner);
            Save(path);
        }

        public void CloseDocument()
        {
            Document = null;
            loadedData = null;
        }

        public void AttachFile(PdfFileAttachment attachment) => Document.AddAttachment(attachment);

        public bool DeleteAttachment(PdfFileAttachment attachment) => Document.DeleteAttachment(attachment);

        /// <summary>
        /// The text of every page of the loaded file, in page order, each text line on a line of its own.
        /// </summary>
        public string Text
        {
            get
            {
                using UglyToad.PdfPig.PdfDocument document = OpenLoaded();
                // The text comes from the bytes last loaded, so in this stub pages appended since
                // or a document made by CreateEmptyDocument are not read, unlike DevExpress, which
                // reads the current document.
                return string.Join(Environment.NewLine, document.GetPages().Select(page => ContentOrderTextExtractor.GetText(page)));
            }
        }

        /// <summary>
        /// The images of the area's page that lie in the area, decoded from their data.
        /// </summary>
        public IList<Bitmap> GetImages(PdfDocumentArea area)
        {
            using UglyToad.PdfPig.PdfDocument document = OpenLoaded();
            var bitmaps = new List<Bitmap>();
            foreach (IPdfImage image in document.GetPage(area.PageNumber).GetImages())
            {
                if (image.BoundingBox.Left < area.Area.Right && image.BoundingBox.Right > area.Area.Left && image.BoundingBox.Bottom < area.Area.Top && image.BoundingBox.Top > area.Area.Bottom)
                {
                    using var encoded = new MemoryStream(image.TryGetPng(out byte[] png) ? png : image.RawBytes.ToArray());
                    using Image decoded = Image.FromStream(encoded);
                    bitmaps.Add(new Bitmap(decoded));
                }
            }
            return bitmaps;
        }

        public void Dispose() => CloseDocument();

        /// <summary>
        /// PDFsharp writes XMP metadata of its own on every save: the document's metadata is
        /// written back over it as an incremental update, in encrypted output unencrypted like
        /// PDFsharp's, behind the Identity crypt filter.
        /// </summary>
        private void Save(string path)
        {
            byte[] metadata = Document.MetadataBytes;
            Document.Inner.Save(path);
            if (metadata == null)
            {
                return;
            }
            string file = File.ReadAllText(path, Encoding.Latin1);
            string trailer = file[(file.IndexOf("<<", file.LastIndexOf("trailer")) + 2)..file.LastIndexOf(">>", file.LastIndexOf("startxref"))];
            int objectNumber = Document.Inner.Internals.Catalog.Elements.GetReference("/Metadata").ObjectNumber;
            string previous = Regex.Match(file, @"startxref\s+(\d+)\s*%%EOF\s*$").Groups[1].Value;
            using var stream = new FileStream(path, FileMode.Append);
            void Write(string text) => stream.Write(Encoding.Latin1.GetBytes(text));
            long objectOffset = stream.Position + 1;
            string crypt = trailer.Contains("/Encrypt") ? "/Filter/Crypt/DecodeParms<</Type/CryptFilterDecodeParms/Name/Identity>>" : "";
            Write($"\n{objectNumber} 0 obj\n<</Type/Metadata/Subtype/XML{crypt}/Length {metadata.Length}>>\nstream\n");
            stream.Write(metadata);
            Write("\nendstream\nendobj\n");
            Write($"xref\n{objectNumber} 1\n{objectOffset:D10} 00000 n \ntrailer\n<</Prev {previous}{trailer}>>\nstartxref\n{stream.Position}\n%%EOF\n");
        }

        private UglyToad.PdfPig.PdfDocument OpenLoaded() => UglyToad.PdfPig.PdfDocument.Open(loadedData, new ParsingOptions { Password = loadedPassword });

        private static SharpDocument OpenWithPassword(byte[] data, string password)
        {
            try
            {
                return PdfReader.Open(new MemoryStream(data), password, PdfDocumentOpenMode.Modify);
            }
            catch (PdfReaderException)
            {
                // PDFsharp modifies a document only with its owner password; with the user
                // password its pages, attachments and metadata are imported into a new document.
                using SharpDocument source = PdfReader.Open(new MemoryStream(data), password, PdfDocumentOpenMode.Import);
                var original = new PdfDocument(source);
                var copy = new PdfDocument(AppendPages(new SharpDocument(), source));
                foreach (PdfFileAttachment attachment in original.FileAttachments)
                {
                    copy.AddAttachment(attachment);
                }
                if (original.MetadataBytes is byte[] metadata)
                {
                    copy.SetMetadata(Encoding.UTF8.GetString(metadata));
                }
                return copy.Inner;
            }
        }

        private static SharpDocument AppendPages(SharpDocument target, SharpDocument source)
        {
            foreach (PdfSharp.Pdf.PdfPage page in source.Pages)
            {
                target.AddPage(page);
            }
            return target;
        }
    }
}
