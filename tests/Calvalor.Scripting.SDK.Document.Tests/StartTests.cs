/*
 * Checks that enum types and API objects are reachable from a script, both as globals and through
 * import.meta.
 */
using Xunit;
using static Calvalor.Scripting.SDK.Document.Tests.Scripts;

namespace Calvalor.Scripting.SDK.Document.Tests
{
    public class StartTests
    {
        [Fact]
        public void ScriptReadsEnumsThroughGlobalsAndImportMeta()
        {
            // Enum members expose name and id, and the three API entry points are functions.
            Assert.Equal("AES256 2 function function function", Run("""
                const DocumentWord = import.meta.DocumentWord_Type;
                globalThis.result = `${PdfEncryptionAlgorithm.aes256.name} ${import.meta.PdfZugferdVersion_Type.version2_1.id} ${typeof DocumentWord.loadDocument} ${typeof Document.print} ${typeof DocumentPdf.merge}`;
                """));
        }
    }
}
