/*
 * Checks the DocumentWord API from scripts. It covers loading, saving as Open XML or plain text,
 * PDF export and the async variants. It also covers password-protected and malformed input,
 * unsupported formats and document protection. Each test runs one module, then checks the files it
 * wrote with the Open XML SDK or PdfPig, or the values it returned.
 */
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;
using static Calvalor.Scripting.SDK.Document.Tests.Scripts;

namespace Calvalor.Scripting.SDK.Document.Tests
{
    public class WordTests
    {
        /// <summary>
        /// Scripts put this line first to get the Word type from import.meta under a short name.
        /// </summary>
        private const string DocumentWord = "const DocumentWord = import.meta.DocumentWord_Type;";

        /// <summary>
        /// Read-only editing protection with enforcement switched on, which isDocumentProtected
        /// must report.
        /// </summary>
        private static string Protected() => Docx(new Settings(new DocumentProtection { Edit = DocumentProtectionValues.ReadOnly, Enforcement = true }), Paragraph("locked"));

        /// <summary>
        /// Trim makes the comparison independent of leading and trailing whitespace.
        /// </summary>
        private static string TextOf(string path) => File.ReadAllText(path).Trim();

        [Fact]
        public void LoadAndSaveAsOpenXmlAndPlainText()
        {
            string docx = Docx(null, Paragraph("first"), Paragraph("second")), saved = Temp(".docx"), text = Temp(".txt");
            Run($$"""
                {{DocumentWord}}
                const doc = DocumentWord.loadDocument({{Js(docx)}});
                doc.saveDocument({{Js(saved)}}, DocumentFormatWord.openXml);
                doc.saveDocument({{Js(text)}}, DocumentFormatWord.plainText);
                """);
            using (WordprocessingDocument word = WordprocessingDocument.Open(saved, false))
            {
                // Both paragraphs survive the Open XML round trip, in order.
                Assert.Equal(["first", "second"], word.MainDocumentPart.Document.Body.Elements<Paragraph>().Select(p => p.InnerText));
            }
            // Plain text puts one paragraph on each line.
            Assert.Equal("first\nsecond", TextOf(text).Replace("\r", ""));
        }

        [Fact]
        public void ExportToPdfHoldsParagraphs()
        {
            string pdf = Temp(".pdf");
            string text = (string)Run($$"""
                {{DocumentWord}}
                DocumentWord.loadDocument({{Js(Docx(null, Paragraph("alpha line"), Paragraph("beta line")))}}).exportToPdfFile({{Js(pdf)}});
                globalThis.result = DocumentPdf.getText({{Js(pdf)}});
                """);
            // getText returns the page text with the paragraphs split by \n.
            Assert.Equal("alpha line\nbeta line", text);
        }

        [Fact]
        public void AsyncJobsFromTopLevelAwait()
        {
            string pdf = Temp(".pdf"), text = Temp(".txt");
            // Top-level await works because Run executes the script as a module.
            Run($$"""
                {{DocumentWord}}
                const doc = await DocumentWord.loadDocumentAsync({{Js(Docx(null, Paragraph("async text")))}});
                await doc.saveDocumentAsync({{Js(text)}}, DocumentFormatWord.plainText);
                await doc.exportToPdfAsync({{Js(pdf)}});
                """);
            Assert.Equal("async text", TextOf(text));
            Assert.Contains("async text", PdfText(pdf));
        }

        [Fact]
        public void EncryptedDocumentOpensOnlyWithItsPassword()
        {
            string text = Temp(".txt"), notWord = Temp(".docx");
            File.WriteAllText(notWord, "no word document");
            // loadDocument is expected to return null, not throw, when the password is missing or
            // wrong and when the file is not a Word document.
            Assert.Equal("true true true", Run($$"""
                {{DocumentWord}}
                DocumentWord.loadDocument({{Js(Data("encrypted.docx"))}}, { password: "secret" }).saveDocument({{Js(text)}}, DocumentFormatWord.plainText);
                globalThis.result = [DocumentWord.loadDocument({{Js(Data("encrypted.docx"))}}), DocumentWord.loadDocument({{Js(Data("encrypted.docx"))}}, { password: "wrong" }), DocumentWord.loadDocument({{Js(notWord)}})].map(doc => doc === null).join(" ");
                """));
            // With the right password the contents can be exported.
            Assert.Contains("Secret paragraph two", TextOf(text));
        }

        [Fact]
        public void OtherFormatsThrowNamingTheFormat()
        {
            // Saving as RTF must fail with a message that names the format.
            Assert.Contains("Rtf", Fails($$"""
                {{DocumentWord}}
                DocumentWord.loadDocument({{Js(Docx(null, Paragraph("x")))}}).saveDocument({{Js(Temp(".rtf"))}}, DocumentFormatWord.rtf);
                """));
        }

        [Fact]
        public void UnprotectRemovesEnforcedProtection()
        {
            string saved = Temp(".docx");
            // Expected order: protected before the call, unprotected in memory after
            // unprotectDocument, unprotected in the saved copy, and unprotected when loaded with
            // unprotectDocument: true.
            Assert.Equal("true false false false", Run($$"""
                {{DocumentWord}}
                const doc = DocumentWord.loadDocument({{Js(Protected())}});
                const before = doc.isDocumentProtected;
                doc.unprotectDocument();
                doc.saveDocument({{Js(saved)}}, DocumentFormatWord.openXml);
                globalThis.result = [before, doc.isDocumentProtected, DocumentWord.loadDocument({{Js(saved)}}).isDocumentProtected,
                    DocumentWord.loadDocument({{Js(Protected())}}, { unprotectDocument: true }).isDocumentProtected].join(" ");
                """));
        }
    }
}
