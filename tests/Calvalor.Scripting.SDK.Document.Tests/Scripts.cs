/*
 * Shared helpers for the script tests. Run writes a JavaScript module to a temporary .mjs file,
 * executes it in a fresh ScriptHost and returns globalThis.result. Pdf and Docx build input files
 * in one temporary folder, and PdfText reads PDFs back as page text. Js turns C# values, mostly
 * paths, into JavaScript literals for embedding in scripts.
 */
using System;
using Xunit;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.Json;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.ClearScript;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace Calvalor.Scripting.SDK.Document.Tests
{
    /// <summary>
    /// Runs test scripts through the host stand-in and makes their input files.
    /// </summary>
    internal static class Scripts
    {
        /// <summary>
        /// Created once, on first use of the class, and shared by all tests; Temp only forms names
        /// inside it.
        /// </summary>
        private static readonly string Folder = Directory.CreateTempSubdirectory("document-tests").FullName;

        /// <summary>
        /// Runs the module and gives back what it set as globalThis.result.
        /// </summary>
        public static object Run(string module)
        {
            // Written as a .mjs module so scripts can use import.meta and top-level await. Each
            // call gets its own host, which is disposed afterwards.
            string path = Temp(".mjs");
            File.WriteAllText(path, module);
            using var host = new ScriptHost.ScriptHost();
            host.RunModule(path);
            return host.Engine.Evaluate("globalThis.result");
        }

        /// <summary>
        /// Assert.Throws requires exactly ScriptEngineException, not a derived type, and returns
        /// its message for content checks.
        /// </summary>
        public static string Fails(string module) => Assert.Throws<ScriptEngineException>(() => Run(module)).Message;

        /// <summary>
        /// A JSON string is also a valid JavaScript literal with quotes and backslashes escaped, so
        /// C:\a.pdf becomes "C:\\a.pdf".
        /// </summary>
        public static string Js(object value) => JsonSerializer.Serialize(value);

        /// <summary>
        /// The N format gives 32 hex digits without hyphens, so names do not collide; the file
        /// itself is not created.
        /// </summary>
        public static string Temp(string extension) => Path.Combine(Folder, Guid.NewGuid().ToString("N") + extension);

        public static string Data(string name) => Path.Combine(AppContext.BaseDirectory, "Data", name);

        /// <summary>
        /// One page with the text for each text, a line for each line; each image size (width, height)
        /// gives an image on the page of the same index.
        /// </summary>
        public static string Pdf(string[] pageTexts, params (int Width, int Height)[][] pageImages)
        {
            var builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            for (int i = 0; i < pageTexts.Length; i++)
            {
                PdfPageBuilder page = builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4);
                string[] lines = pageTexts[i].Split('\n');
                for (int j = 0; j < lines.Length; j++)
                {
                    page.AddText(lines[j], 12, new PdfPoint(50, 700 - 20 * j), font);
                }
                // The i check lets pageImages be shorter than pageTexts; a page with no entry gets
                // no images.
                for (int j = 0; i < pageImages.Length && j < pageImages[i].Length; j++)
                {
                    using var bitmap = new Bitmap(pageImages[i][j].Width, pageImages[i][j].Height);
                    using var png = new MemoryStream();
                    bitmap.Save(png, ImageFormat.Png);
                    // Each image is drawn into a 100 by 100 box, whatever its pixel size: j 0
                    // spans x 50 to 150, j 1 spans x 200 to 300.
                    page.AddPng(png.ToArray(), new PdfRectangle(50 + 150 * j, 100, 150 + 150 * j, 200));
                }
            }
            string path = Temp(".pdf");
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        public static string Pdf(params string[] pageTexts) => Pdf(pageTexts, []);

        public static string PdfText(string path, string password = null)
        {
            using var document = UglyToad.PdfPig.PdfDocument.Open(path, new UglyToad.PdfPig.ParsingOptions { Password = password });
            // Page texts are joined with |, so a two-page file reads "one|two". A null password
            // opens unencrypted files.
            return string.Join("|", System.Linq.Enumerable.Select(document.GetPages(), page => page.Text));
        }

        /// <summary>
        /// A .docx whose body holds the given paragraphs, and the settings part when given.
        /// </summary>
        public static string Docx(Settings settings, params Paragraph[] paragraphs)
        {
            string path = Temp(".docx");
            using WordprocessingDocument document = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document);
            // The package is saved when the using declaration disposes it at the end of this
            // method, so the returned path points to a complete file.
            document.AddMainDocumentPart().Document = new DocumentFormat.OpenXml.Wordprocessing.Document(new Body(paragraphs));
            if (settings != null)
            {
                document.MainDocumentPart.AddNewPart<DocumentSettingsPart>().Settings = settings;
            }
            return path;
        }

        public static Paragraph Paragraph(string text) => new Paragraph(new Run(new Text(text)));
    }
}
