/*
 * Scripts check that DocumentPdf gives the text of a PDF's pages line by line in page order, gives
 * its images as BMP bitmaps for all pages or for one page, and rejects an empty path or a missing
 * file with the plug-in's German messages. Each test builds its PDF with Pdf, runs one script
 * through Run or Fails, and compares the script's result or error text.
 */
using Xunit;
using static Calvalor.Scripting.SDK.Document.Tests.Scripts;

namespace Calvalor.Scripting.SDK.Document.Tests
{
    public class PdfContentTests
    {
        /// <summary>
        /// Each image as "BM width x height", read from its BMP header.
        /// </summary>
        private const string BitmapSizes = "const sizes = images => images.map(b => String.fromCharCode(b[0], b[1]) + ' ' + new DataView(b.buffer).getInt32(18, true) + 'x' + Math.abs(new DataView(b.buffer).getInt32(22, true))).join();";

        [Fact]
        public void GetTextGivesEachLineOfThePagesInOrder()
        {
            // Each argument is one page of text, and the expected result joins all four lines with
            // \n across the page boundary, with no separator between pages.
            string pdf = Pdf("Order 7781\nCustomer: Lindqvist GmbH", "Item: 40 bolts\nTotal 88.20 EUR");
            Assert.Equal("Order 7781\nCustomer: Lindqvist GmbH\nItem: 40 bolts\nTotal 88.20 EUR", Run($"globalThis.result = DocumentPdf.getText({Js(pdf)});"));
        }

        [Fact]
        public void GetImagesGivesBitmapsOfAllPagesOrOnePage()
        {
            // Going by the expected result below, the first page holds one 10x20 image and the
            // second page holds two. The page argument is zero-based, so page 1 gives only the
            // second page's two bitmaps, and page 2 fails because the file has only two pages.
            string pdf = Pdf(["one", "two"], [(10, 20)], [(30, 40), (50, 60)]);
            Assert.Equal("BM 10x20,BM 30x40,BM 50x60|BM 30x40,BM 50x60", Run($$"""
                {{BitmapSizes}}
                globalThis.result = sizes(DocumentPdf.getImages({{Js(pdf)}})) + "|" + sizes(DocumentPdf.getImages({{Js(pdf)}}, 1));
                """));
            Fails($"DocumentPdf.getImages({Js(pdf)}, 2);");
        }

        [Fact]
        public void EmptyPathAndMissingFileThrowThePluginsMessages()
        {
            // Both jobs must check the path before reading: an empty string gives the empty-path
            // message, and a fresh temp name that was never written gives the missing-file
            // message.
            foreach (string job in new[] { "getText", "getImages" })
            {
                Assert.Contains("Der übergebene Dateipfad ist leer", Fails($"DocumentPdf.{job}('');"));
                Assert.Contains("Die angegebene Datei existiert nicht", Fails($"DocumentPdf.{job}({Js(Temp(".pdf"))});"));
            }
        }
    }
}
