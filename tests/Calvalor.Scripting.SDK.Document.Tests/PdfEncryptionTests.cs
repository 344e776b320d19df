/*
 * Checks the scripting API's PDF functions end to end. Each test builds input files with the
 * Scripts helpers, runs a JavaScript module that calls DocumentPdf, then inspects the written
 * files with PdfPig. Encryption results are read back from the file's encryption dictionary
 * instead of relying on the script's own report. Failure tests compare bytes or check that a file
 * exists, to show that a rejected call leaves the disk as it was.
 */
using System.IO;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Tokens;
using Xunit;
using static Calvalor.Scripting.SDK.Document.Tests.Scripts;

namespace Calvalor.Scripting.SDK.Document.Tests
{
    public class PdfEncryptionTests
    {
        /// <summary>
        /// The /V and /R entries, the permission bits and the standard crypt filter's method of the
        /// file's encryption dictionary, read with PdfPig.
        /// </summary>
        private static (int V, int R, int P, string Method) Encryption(string path, string password)
        {
            using var document = PdfDocument.Open(path, new ParsingOptions { Password = password });
            // The trailer's /Encrypt entry is an indirect reference, so it is resolved through the
            // object table to get the dictionary itself. Any missing or differently typed entry
            // makes a cast or a lookup throw, which fails the test.
            var encrypt = (DictionaryToken)document.Structure.GetObject(((IndirectReferenceToken)document.Structure.Trailer.EncryptionToken).Data).Data;
            int Number(string key) => ((NumericToken)encrypt.Data[key]).Int;
            // Path /CF, then /StdCF, then /CFM. In the PDF standard, AESV2 means AES-128 and V2
            // means RC4.
            string method = ((NameToken)((DictionaryToken)((DictionaryToken)encrypt.Data["CF"]).Data["StdCF"]).Data["CFM"]).Data;
            return (Number("V"), Number("R"), Number("P"), method);
        }

        [Fact]
        public void EncryptUsesAlgorithmPasswordsAndPermissions()
        {
            // Three separate one-page files, so the dictionary for each algorithm is read on its
            // own.
            string aes256 = Pdf("a"), aes128 = Pdf("a"), rc4 = Pdf("a");
            // The $$ raw string interpolates with {{ }}, so the JavaScript object braces stay
            // literal. The test expects plain { id: n } objects to be accepted where an enum
            // member is.
            Run($$"""
                DocumentPdf.encrypt({{Js(aes256)}}, { userPassword: "u", ownerPassword: "o", encryptionAlgorithm: PdfEncryptionAlgorithm.aes256, printingPermissions: { id: 0 } });
                DocumentPdf.encrypt({{Js(aes128)}}, { userPassword: "u", encryptionAlgorithm: { id: 1 } });
                DocumentPdf.encrypt({{Js(rc4)}}, { userPassword: "u", encryptionAlgorithm: { id: 0 } });
                """);
            // Opening the file without the user password must fail.
            Assert.ThrowsAny<System.Exception>(() => PdfText(aes256));
            (int v, int r, int p, _) = Encryption(aes256, "u");
            // In the PDF standard, V 5 with R 6 is AES-256.
            Assert.Equal((5, 6), (v, r));
            // Bit value 4 in /P is the print permission; printingPermissions id 0 must clear it.
            Assert.Equal(0, p & 4);
            (v, _, p, string method) = Encryption(aes128, "u");
            // Without printingPermissions the print bit stays set (p & 4 is 4), and V 4 with AESV2
            // is AES-128.
            Assert.Equal((4, 4, "AESV2"), (v, p & 4, method));
            (v, _, _, method) = Encryption(rc4, "u");
            Assert.Equal((4, "V2"), (v, method));
        }

        [Fact]
        public void DecryptWithUserPasswordKeepsPages()
        {
            string file = Pdf("one", "two");
            Run($$"""
                DocumentPdf.encrypt({{Js(file)}}, { userPassword: "u", ownerPassword: "o", encryptionAlgorithm: PdfEncryptionAlgorithm.aes256 });
                DocumentPdf.decrypt({{Js(file)}}, { userPassword: "u" });
                """);
            // Both pages survive the encrypt and decrypt round trip, in order.
            Assert.Equal("one|two", PdfText(file));
        }

        [Fact]
        public void DecryptWithWrongPasswordThrowsAndLeavesFile()
        {
            string file = Pdf("one");
            Run($"DocumentPdf.encrypt({Js(file)}, {{ userPassword: 'u', ownerPassword: 'o' }});");
            byte[] encrypted = File.ReadAllBytes(file);
            // The user password 'x' does not match 'u', so the decrypt must fail.
            Fails($"DocumentPdf.decrypt({Js(file)}, {{ userPassword: 'x' }});");
            // Byte-for-byte equality shows that the failed decrypt did not rewrite the file.
            Assert.Equal(encrypted, File.ReadAllBytes(file));
        }

        [Fact]
        public void ChangeEncryptionSwapsTheUserPassword()
        {
            string file = Pdf("one");
            Run($$"""
                DocumentPdf.encrypt({{Js(file)}}, { userPassword: "u", ownerPassword: "o" });
                DocumentPdf.changeEncryption({{Js(file)}}, { userPassword: "u" }, { userPassword: "n" });
                """);
            Assert.Equal("one", PdfText(file, "n"));
            Assert.ThrowsAny<System.Exception>(() => PdfText(file, "u"));
        }

        [Fact]
        public void GetPageCountCountsPages()
        {
            // A one-page file and a three-page file give "1 3".
            Assert.Equal("1 3", Run($"globalThis.result = DocumentPdf.getPageCount({Js(Pdf("a"))}) + ' ' + DocumentPdf.getPageCount({Js(Pdf("a", "b", "c"))});"));
        }

        [Fact]
        public void MergeCreatesOrAppendsToTarget()
        {
            // created is only a fresh path, so merge must create it. existing already holds page
            // t, so merge must append after it.
            string a = Pdf("a1", "a2"), b = Pdf("b1"), created = Temp(".pdf"), existing = Pdf("t");
            Run($$"""
                DocumentPdf.merge({{Js(created)}}, [{{Js(a)}}, {{Js(b)}}]);
                DocumentPdf.merge({{Js(existing)}}, [{{Js(b)}}]);
                """);
            Assert.Equal("a1|a2|b1", PdfText(created));
            Assert.Equal("t|b1", PdfText(existing));
        }

        [Fact]
        public void MergeRejectsBadSourcesAndWritesNothing()
        {
            string target = Temp(".pdf"), text = Temp(".txt");
            File.WriteAllText(text, "x");
            // Each call fails on one bad input: an empty target path, no sources, an empty source
            // path, a missing source, and a text file. The asserts match fragments of the error
            // messages.
            Assert.Contains("Dateipfad ist leer", Fails($"DocumentPdf.merge('', [{Js(Pdf("a"))}]);"));
            Assert.Contains("keine Merge-Dateien", Fails($"DocumentPdf.merge({Js(target)}, []);"));
            Assert.Contains("leerer Dateipfad", Fails($"DocumentPdf.merge({Js(target)}, ['']);"));
            Assert.Contains("Quell-Datei existiert nicht", Fails($"DocumentPdf.merge({Js(target)}, [{Js(Temp(".pdf"))}]);"));
            Assert.Contains("keine PDF-Datei", Fails($"DocumentPdf.merge({Js(target)}, [{Js(text)}]);"));
            // None of the rejected calls may create the target.
            Assert.False(File.Exists(target));
        }
    }
}
