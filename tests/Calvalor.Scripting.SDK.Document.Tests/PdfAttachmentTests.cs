using System;
using System.IO;
using Xunit;
using static Calvalor.Scripting.SDK.Document.Tests.Scripts;

namespace Calvalor.Scripting.SDK.Document.Tests
{
    public class PdfAttachmentTests
    {
        private static string Seconds(DateTime time) => new DateTimeOffset(time).ToUnixTimeSeconds().ToString();

        [Fact]
        public void AddedFilesComeBackWithNameDataAndDates()
        {
            string pdf = Pdf("a"), text = Temp(".txt"), image = Temp(".png");
            File.WriteAllText(text, "hello");
            File.WriteAllBytes(image, [137, 80, 78, 71]);
            var info = new FileInfo(text);
            Assert.Equal($"2 {Path.GetFileName(text)} hello {Seconds(info.CreationTime)} {Seconds(info.LastWriteTime)} {Path.GetFileName(image)} 137,80,78,71", Run($$"""
                DocumentPdf.addAttachments({{Js(pdf)}}, [{{Js(text)}}, {{Js(image)}}]);
                const [a, b] = DocumentPdf.getAttachments({{Js(pdf)}});
                const seconds = date => Math.floor(date.getTime() / 1000);
                globalThis.result = `${DocumentPdf.getAttachments({{Js(pdf)}}).length} ${a.fileName} ${String.fromCharCode(...a.data)} ${seconds(a.creationDate)} ${seconds(a.modificationDate)} ${b.fileName} ${b.data.join()}`;
                """));
        }

        [Fact]
        public void ExtendedAttachmentKeepsItsValues()
        {
            string pdf = Pdf("a");
            Assert.Equal("x.xml d text/xml 1,2,3 Data", Run($$"""
                DocumentPdf.addAttachmentsExtended({{Js(pdf)}}, [{ fileName: "x.xml", description: "d", mimeType: "text/xml", data: new Uint8Array([1, 2, 3]), relationship: PdfAttachmentRelationship.data }]);
                const [a] = DocumentPdf.getAttachments({{Js(pdf)}});
                globalThis.result = `${a.fileName} ${a.description} ${a.mimeType} ${a.data.join()} ${a.relationship.name}`;
                """));
        }

        [Fact]
        public void RemoveAttachmentLeavesTheOther()
        {
            string pdf = Pdf("a");
            Assert.Equal("true b.txt", Run($$"""
                DocumentPdf.addAttachmentsExtended({{Js(pdf)}}, [{ fileName: "a.txt", data: new Uint8Array([1]) }, { fileName: "b.txt", data: new Uint8Array([2]) }]);
                const removed = DocumentPdf.removeAttachment({{Js(pdf)}}, 0);
                globalThis.result = removed + " " + DocumentPdf.getAttachments({{Js(pdf)}}).map(a => a.fileName).join();
                """));
        }

        [Fact]
        public void AttachmentErrorsChangeNothing()
        {
            string pdf = Pdf("a"), text = Temp(".txt");
            File.WriteAllText(text, "x");
            Fails($"DocumentPdf.addAttachments({Js(pdf)}, [{Js(text)}, {Js(Temp(".txt"))}]);");
            Assert.Contains("keine Anhänge", Fails($"DocumentPdf.addAttachmentsExtended({Js(pdf)}, []);"));
            Fails($"DocumentPdf.removeAttachment({Js(pdf)}, 0);");
            Assert.Equal(0, Run($"globalThis.result = DocumentPdf.getAttachments({Js(pdf)}).length;"));
        }

        [Fact]
        public void EncryptedFileKeepsAttachmentsAndMetadata()
        {
            string xml = Temp(".xml");
            File.WriteAllText(xml, "<invoice/>");
            foreach (string algorithm in new[] { "arc4", "aes128", "aes256" })
            {
                string pdf = Pdf("a");
                Run($$"""
                    DocumentPdf.attachZugferdInvoice({{Js(pdf)}}, { xmlPath: {{Js(xml)}} });
                    DocumentPdf.encrypt({{Js(pdf)}}, { ownerPassword: "o", userPassword: "u", encryptionAlgorithm: PdfEncryptionAlgorithm.{{algorithm}} });
                    """);
                // The metadata stream is unencrypted behind the Identity crypt filter, which PdfPig reads but does not decode.
                using (var encrypted = UglyToad.PdfPig.PdfDocument.Open(pdf, new UglyToad.PdfPig.ParsingOptions { Password = "u" }))
                {
                    Assert.True(encrypted.TryGetXmpMetadata(out var xmp));
                    Assert.Contains("<fx:DocumentFileName>factur-x.xml</fx:DocumentFileName>", System.Text.Encoding.UTF8.GetString(xmp.MetadataStreamToken.Data.ToArray()));
                }
                Assert.Equal("factur-x.xml Alternative true", Run($$"""
                    DocumentPdf.decrypt({{Js(pdf)}}, { userPassword: "u" });
                    const [invoice] = DocumentPdf.getAttachments({{Js(pdf)}});
                    globalThis.result = `${invoice.fileName} ${invoice.relationship.name} ${DocumentPdf.getMetadata({{Js(pdf)}}).includes("<fx:DocumentFileName>factur-x.xml")}`;
                    """));
            }
        }

        [Fact]
        public void SetMetadataIsReadBackAndMissingMetadataIsEmpty()
        {
            string pdf = Pdf("a");
            Assert.Equal("<x:xmpmeta xmlns:x=\"adobe:ns:meta/\"/>|", Run($$"""
                const empty = DocumentPdf.getMetadata({{Js(pdf)}});
                DocumentPdf.setMetadata({{Js(pdf)}}, '<x:xmpmeta xmlns:x="adobe:ns:meta/"/>');
                globalThis.result = DocumentPdf.getMetadata({{Js(pdf)}}) + "|" + empty;
                """));
        }

        [Fact]
        public void ZugferdInvoiceIsAttachedAndNamedInMetadata()
        {
            string pdf = Pdf("a"), defaults = Pdf("a"), xml = Temp(".xml");
            File.WriteAllText(xml, "<invoice/>");
            string result = (string)Run($$"""
                DocumentPdf.attachZugferdInvoice({{Js(pdf)}}, { xmlPath: {{Js(xml)}}, version: PdfZugferdVersion.version2_1, conformanceLevel: PdfZugferdConformanceLevel.en16931 });
                DocumentPdf.attachZugferdInvoice({{Js(defaults)}}, { xmlPath: {{Js(xml)}} });
                const [invoice] = DocumentPdf.getAttachments({{Js(pdf)}});
                globalThis.result = [invoice.fileName, String.fromCharCode(...invoice.data), invoice.relationship.name, DocumentPdf.getMetadata({{Js(pdf)}}), DocumentPdf.getMetadata({{Js(defaults)}})].join("|");
                """);
            string[] parts = result.Split('|');
            Assert.Equal(["factur-x.xml", "<invoice/>", "Alternative"], parts[..3]);
            Assert.Contains("<fx:DocumentFileName>factur-x.xml</fx:DocumentFileName>", parts[3]);
            Assert.Contains("<fx:ConformanceLevel>EN 16931</fx:ConformanceLevel>", parts[3]);
            Assert.Contains("<fx:Version>2.3.2</fx:Version>", parts[4]);
            Assert.Contains("<fx:ConformanceLevel>XRECHNUNG</fx:ConformanceLevel>", parts[4]);
            Assert.Contains("Die angegebene Datei existiert nicht", Fails($"DocumentPdf.attachZugferdInvoice({Js(pdf)}, {{ xmlPath: {Js(Temp(".xml"))} }});"));
            Assert.Contains("XML-Dateipfad ist leer", Fails($"DocumentPdf.attachZugferdInvoice({Js(pdf)});"));
        }
    }
}
