/*
 * Checks that print settings passed from scripts reach the job record the print call writes. With
 * printToFile the record goes into the output file; with no settings it goes to standard output. A
 * missing input file must surface as FileNotFoundException.
 */
using System.IO;
using Xunit;
using static Calvalor.Scripting.SDK.Document.Tests.Scripts;

namespace Calvalor.Scripting.SDK.Document.Tests
{
    public class PrintTests
    {
        [Fact]
        public void PdfPrintWritesJobRecordFromSettings()
        {
            string pdf = Pdf("a"), output = Temp(".txt");
            Run($$"""
                DocumentPdf.print({{Js(pdf)}}, { printerName: "Office", copies: 2, duplex: { id: 2 }, fromPage: 1, toPage: 3, collate: true,
                    printToFile: true, outputFilePath: {{Js(output)}}, pdfPrintSettings: { scaleMode: { id: 2 }, scale: 80 } });
                """);
            string record = File.ReadAllText(output);
            // duplex id 2 and scaleMode id 2 are expected to appear by name, as Vertical and
            // CustomScale, and fromPage and toPage as the range 1-3.
            foreach (string line in new[] { "file: " + pdf, "printer: Office", "copies: 2", "duplex: Vertical", "pages: 1-3", "collate: True", "scale mode CustomScale, scale 80" })
            {
                Assert.Contains(line, record);
            }
        }

        [Fact]
        public void WordAndTextSettingsReachTheRecord()
        {
            string docx = Docx(null, Paragraph("x")), text = Temp(".txt"), wordOutput = Temp(".out"), textOutput = Temp(".out");
            File.WriteAllText(text, "x");
            Run($$"""
                Document.print({{Js(docx)}}, { printToFile: true, outputFilePath: {{Js(wordOutput)}}, wordPrintSettings: { documentFormat: DocumentFormatWord.openXml } });
                Document.print({{Js(text)}}, { printToFile: true, outputFilePath: {{Js(textOutput)}}, textFilePrintSettings: { fontName: "DejaVu Sans", fontSize: 9 } });
                """);
            // The openXml format is expected to appear as the number 4 in the record.
            Assert.Contains("word: format 4", File.ReadAllText(wordOutput));
            Assert.Contains("text: font DejaVu Sans 9", File.ReadAllText(textOutput));
        }

        [Fact]
        public void PrintWithoutSettingsUsesDefaultsAndMissingFileThrows()
        {
            var output = new StringWriter();
            TextWriter standardOutput = System.Console.Out;
            // Without printToFile the record goes to the console. Console.Out is swapped for a
            // StringWriter and restored in finally, even if the script throws.
            System.Console.SetOut(output);
            try
            {
                Run($"Document.print({Js(Pdf("a"))});");
            }
            finally
            {
                System.Console.SetOut(standardOutput);
            }
            // Carriage returns are stripped so the expected newlines match on any platform. The
            // defaults are the default printer, one copy and default duplex.
            Assert.Contains("printer: default\ncopies: 1\nduplex: Default", output.ToString().Replace("\r", ""));
            Assert.Contains("scale mode Fit, scale 100", output.ToString());
            // GetBaseException unwraps the host exception to its innermost .NET exception, whose
            // ToString begins with the type name.
            Assert.StartsWith("System.IO.FileNotFoundException", (string)Run($$"""
                try { Document.print({{Js(Temp(".pdf"))}}); } catch (e) { globalThis.result = e.hostException.GetBaseException().ToString(); }
                """));
        }
    }
}
