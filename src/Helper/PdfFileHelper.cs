using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DevExpress.Pdf;
using Calvalor.Scripting.SDK.Document.Classes;
using Calvalor.Scripting.SDKCore.Extensions;

namespace Calvalor.Scripting.SDK.Document.Helper
{
    /// <summary>
    /// Helper class to create or change PDF Files
    /// </summary>
    internal class PdfFileHelper : IDisposable
    {
        /// <summary>
        /// Instance to manipulate the PDF file.
        /// </summary>
        private PdfDocumentProcessor processor = new PdfDocumentProcessor();
        /// <summary>
        /// The given path of the PDF file.
        /// </summary>
        private string filePath;

        /// <summary>
        /// Konstruktor, der die PDF-Datei lädt.
        /// </summary>
        /// <param name="filePath">File path of PDF file</param>
        public PdfFileHelper(string filePath)
        {
            // Path checks run before loading so script callers get a clear German message instead
            // of a library error.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentNullException("filePath", "Der übergebene Dateipfad ist leer");
            }
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("Die angegebene Datei existiert nicht", filePath);
            }
            // The processor is new here, so this only matters if a document was already loaded.
            if (processor.Document != null)
            {
                processor.CloseDocument();
            }
            this.filePath = filePath;
            // Detaching the stream frees the file, so the save methods can later write back to the
            // same path.
            processor.LoadDocument(this.filePath, true);
        }

        /// <summary>
        /// Dispose of processor and CloseDocument
        /// </summary>
        public void Dispose()
        {
            // The document is closed before the processor is disposed.
            if (processor.Document != null)
            {
                processor.CloseDocument();
            }
            processor.Dispose();
        }

        /// <summary>
        /// Get attachments from PDF file
        /// </summary>
        /// <returns>Returns empty array if no attachments are contained in the PDF file</returns>
        public List<PdfFileAttachment> GetAttachments()
        {
            if (processor.Document == null)
            {
                throw new Exception("Es wurde noch kein Dokument geladen");
            }
            List<PdfFileAttachment> attachments = new List<PdfFileAttachment>();
            // Null and empty both give a new empty list, so callers never receive null.
            if (processor.Document.FileAttachments == null || processor.Document.FileAttachments.Count() == 0)
            {
                return attachments;
            }
            return processor.Document.FileAttachments.ToList();
        }

        /// <summary>
        /// Get Metadata from PDF file
        /// </summary>
        /// <returns>Returns content of metadata from PDF file</returns>
        public string GetMetadata()
        {
            return processor.Document.Metadata.Data;
        }

        /// <summary>
        /// Set Metadata from PDF file
        /// </summary>
        /// <param name="metadata">The metadata as string</param>
        public void SetMetadata(string metadata)
        {
            processor.Document.SetMetadata(metadata);
            // Saves in place with a detached stream, unlike the other save calls in this class.
            processor.SaveDocument(filePath, true);
        }

        /// <summary>
        /// Attach ZugFerd invoice to PDF file
        /// </summary>
        /// <param name="zugferdXMLPath">Path of the ZugFerd XML file</param>
        /// <param name="pdfZugferdVersion">The version of the ZugFerd XML file</param>
        /// <param name="conformanceLevel">The conformance level of the ZugFerd XML file</param>
        public void AttachZugferdInvoice(string zugferdXMLPath, PdfZugferdVersion pdfZugferdVersion, PdfZugferdConformanceLevel conformanceLevel)
        {
            if (string.IsNullOrWhiteSpace(zugferdXMLPath))
            {
                throw new ArgumentNullException("zugferdXMLPath", "Der übergebene XML-Dateipfad ist leer");
            }
            if (!File.Exists(zugferdXMLPath))
            {
                throw new FileNotFoundException("Die angegebene Datei existiert nicht", zugferdXMLPath);
            }

            // The XML stream is closed before saving, so the XML file stays locked only while it
            // is embedded.
            using (FileStream invoiceStream = new FileStream(zugferdXMLPath, FileMode.Open, FileAccess.Read))
            {
                processor.Document.AttachZugferdInvoice(invoiceStream, pdfZugferdVersion, conformanceLevel);
            }
            processor.SaveDocument(filePath);
        }

        /// <summary>
        /// Adds Attachments to PDF file
        /// </summary>
        /// <param name="filePaths">List of file paths</param>
        public void AddAttachments(string[] filePaths)
        {
            // An empty list is reported as an ArgumentNullException, just like null.
            if (filePaths == null || filePaths.Length == 0)
            {
                throw new ArgumentNullException("filePaths", "Es wurden keine Anhänge übergeben");
            }

            List<PdfAttachment> attachments = new List<PdfAttachment>();
            foreach (string file in filePaths)
            {
                // Each path must exist; the first missing file throws before anything is attached
                // or saved.
                FileInfo fi = new FileInfo(file);

                if (!fi.Exists)
                {
                    throw new FileNotFoundException("Die angegebene Datei existiert nicht", file);
                }

                // File name and the creation and change times come from the file system, the
                // content from the file bytes.
                attachments.Add
                    (
                        new PdfAttachment()
                        {
                            creationDate = fi.CreationTime,
                            data = File.ReadAllBytes(file).ToJsTypedArray(),
                            fileName = fi.Name,
                            modificationDate = fi.LastWriteTime
                        }
                    );
            }
            // Hands off to the overload that attaches and saves, so the PDF is written only once.
            AddAttachments(attachments.ToArray());
        }

        /// <summary>
        /// Adds Attachments to PDF file
        /// </summary>
        /// <param name="fileAttachment">Array of PdfAttachments to add</param>
        public void AddAttachments(PdfAttachment[] fileAttachment)
        {
            if (fileAttachment == null || fileAttachment.Length == 0)
            {
                throw new ArgumentNullException("fileAttachment", "Es wurden keine Anhänge übergeben");
            }

            foreach (PdfAttachment pdfFileAttachment in fileAttachment)
            {
                // All attachments are added first and the document is saved once after the loop.
                processor.AttachFile(pdfFileAttachment.instance);
            }
            processor.SaveDocument(filePath);
        }

        /// <summary>
        /// Remove a single attachment from PDF file
        /// </summary>
        /// <param name="index">Index attachment to remove</param>
        public bool RemoveAttachment(int index)
        {
            // ElementAt throws for a negative index or one at least as large as the attachment
            // count.
            PdfFileAttachment attachment = processor.Document.FileAttachments.ElementAt(index);
            bool success = processor.DeleteAttachment(attachment);
            if (success)
            {
                processor.SaveDocument(filePath);
            }
            return success;
        }

        /// <summary>
        /// Get text from PDF file
        /// </summary>
        /// <returns>Text content of PDF file</returns>
        public string GetText()
        {
            return processor.Text;
        }

        /// <summary>
        /// Get PageCount from PDF file
        /// </summary>
        /// <returns>PageCount of PDF file</returns>
        public int GetPageCount()
        {
            return processor.Document.Pages.Count;
        }

        /// <summary>
        /// Get GetImages from PDF file
        /// </summary>
        /// <param name="page">page number for GetImages. -1 returns images from all pages</param>
        /// <returns>List of Images from PDF file</returns>
        public List<Bitmap> GetImages(int page = -1)
        {
            List<Bitmap> images = new List<Bitmap>();
            if (page == -1)
            {
                // The loop index is zero-based, but PdfDocumentArea counts pages from one, hence i
                // + 1.
                for (int i = 0; i < processor.Document.Pages.Count; i++)
                {
                    PdfPage pdfPage = processor.Document.Pages[i];
                    // The crop box covers the visible area of the page, so images outside it are
                    // not returned.
                    images.AddRange(processor.GetImages(new PdfDocumentArea(i + 1, pdfPage.CropBox)));
                }
                return images;
            }
            // A single page is addressed zero-based; an index other than -1 outside the range
            // throws.
            PdfPage currentPdfPage = processor.Document.Pages[page];
            images.AddRange(processor.GetImages(new PdfDocumentArea(page + 1, currentPdfPage.CropBox)));

            return images;
        }

        /// <summary>
        /// Merge multiple PDF Files into one file
        /// </summary>
        /// <param name="targetFile">Path to new merged PDF file</param>
        /// <param name="filesToMerge">Which PDF file paths should be merged ?</param>
        public static void Merge(string targetFile, string[] filesToMerge)
        {
            // Every source is checked before the processor is created, so a bad path fails without
            // writing the target.
            if (string.IsNullOrWhiteSpace(targetFile))
            {
                throw new ArgumentNullException("targetFile", "Der übergebene Dateipfad ist leer");
            }
            if (filesToMerge == null || filesToMerge.Length == 0)
            {
                throw new Exception("Es wurde keine Merge-Dateien angegeben.");
            }
            foreach (string file in filesToMerge)
            {
                if (string.IsNullOrWhiteSpace(file))
                {
                    throw new Exception("Es wurde ein leerer Dateipfad für eine der Quelldateien übergeben.");
                }
                if (!File.Exists(file))
                {
                    throw new FileNotFoundException("Die angegebene Quell-Datei existiert nicht", file);
                }
                // Only the .pdf extension counts, in any letter case; the file content itself is
                // not checked here.
                if (!string.Equals(Path.GetExtension(file), ".pdf", StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new Exception("Es wurde eine Quell-Datei angegeben, die keine PDF-Datei ist.");
                }
            }

            using (PdfDocumentProcessor processor = new PdfDocumentProcessor())
            {
                if (!File.Exists(targetFile))
                {
                    // A missing target is created as an empty document in memory that the sources
                    // are appended to; the final save writes it to the target path.
                    processor.CreateEmptyDocument();
                }
                else
                {
                    // An existing target is loaded detached, so the final save can overwrite the
                    // same path.
                    processor.LoadDocument(targetFile, true);
                }

                foreach (string file in filesToMerge)
                {
                    // Sources are appended in array order; the same path listed twice is appended
                    // twice.
                    processor.AppendDocument(file);
                }
                processor.SaveDocument(targetFile);
            }
        }
    }
}
