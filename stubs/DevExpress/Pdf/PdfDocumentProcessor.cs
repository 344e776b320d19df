// Stand-in for the DevExpress PDF processor: loads and saves with PDFsharp, reads text and images
// with PdfPig.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PdfSharp.Pdf.IO;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using SharpDocument = PdfSharp.Pdf.PdfDocument;

namespace DevExpress.Pdf
{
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

        public void CreateEmptyDocument(string path)
        {
            Document = new PdfDocument(new SharpDocument());
            loadedData = null;
        }

        public void AppendDocument(string path)
        {
            using SharpDocument source = PdfReader.Open(path, PdfDocumentOpenMode.Import);
            foreach (PdfSharp.Pdf.PdfPage page in source.Pages)
            {
                Document.Inner.AddPage(page);
            }
        }

        public void SaveDocument(string path, bool detachStream = false) => Document.Inner.Save(path);

        public void SaveDocument(string path, PdfSaveOptions options, bool detachStream = false)
        {
            options.EncryptionOptions?.ApplyTo(Document.Inner);
            Document.Inner.Save(path);
        }

        public void CloseDocument()
        {
            Document = null;
            loadedData = null;
        }

        public void AttachFile(PdfFileAttachment attachment) => Document.AddAttachment(attachment);

        public bool DeleteAttachment(PdfFileAttachment attachment) => Document.DeleteAttachment(attachment);

        /// <summary>
        /// The text of every page of the loaded file, in page order.
        /// </summary>
        public string Text
        {
            get
            {
                using UglyToad.PdfPig.PdfDocument document = OpenLoaded();
                return string.Join(Environment.NewLine, document.GetPages().Select(page => page.Text));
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
                // password its pages are imported into a new document.
                using SharpDocument source = PdfReader.Open(new MemoryStream(data), password, PdfDocumentOpenMode.Import);
                var copy = new SharpDocument();
                foreach (PdfSharp.Pdf.PdfPage page in source.Pages)
                {
                    copy.AddPage(page);
                }
                return copy;
            }
        }
    }
}
