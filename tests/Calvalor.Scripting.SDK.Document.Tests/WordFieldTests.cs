/*
 * Checks how loaded Word documents handle fields and tracked revisions. Each test builds a .docx,
 * loads it through import.meta.DocumentWord_Type in a script and runs one document job. It then
 * reads the outcome back as plain text or through the Open XML SDK. Text joins the script's result
 * and the saved plain text with |, so one string shows both.
 */
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;
using static Calvalor.Scripting.SDK.Document.Tests.Scripts;

namespace Calvalor.Scripting.SDK.Document.Tests
{
    public class WordFieldTests
    {
        /// <summary>
        /// A field boundary marker in its own run; Begin, Separate and End bracket the code and the
        /// cached result of a complex field.
        /// </summary>
        private static Run FieldChar(FieldCharValues type) => new Run(new FieldChar { FieldCharType = type });

        /// <summary>
        /// A simple DOCVARIABLE field, a complex one with an argument and a DATE field.
        /// </summary>
        private static string Fields() => Docx(null,
            new Paragraph(new Run(new Text("A:")), new SimpleField(new Run(new Text("old1"))) { Instruction = " DOCVARIABLE first " }),
            new Paragraph(new Run(new Text("B:")), FieldChar(FieldCharValues.Begin), new Run(new FieldCode(" DOCVARIABLE second \"arg one\" \\* MERGEFORMAT ")),
                FieldChar(FieldCharValues.Separate), new Run(new Text("old2")), FieldChar(FieldCharValues.End)),
            new Paragraph(FieldChar(FieldCharValues.Begin), new Run(new FieldCode(" DATE ")), FieldChar(FieldCharValues.Separate), new Run(new Text("1.1.2000")), FieldChar(FieldCharValues.End)));

        /// <summary>
        /// Loads the document as doc, runs the script and saves the text: gives the script's result and that text.
        /// </summary>
        private static string Text(string docx, string script)
        {
            string text = Temp(".txt");
            object result = Run($$"""
                const doc = import.meta.DocumentWord_Type.loadDocument({{Js(docx)}});
                {{script}}
                doc.saveDocument({{Js(text)}}, DocumentFormatWord.plainText);
                """);
            // A result that is not a string, as when the script sets none, becomes empty, so such
            // strings start with |. \r is removed so line endings match on any platform.
            return $"{result as string}|{File.ReadAllText(text).Replace("\r", "")}";
        }

        [Theory]
        [InlineData("(d, args) => { args.value = args.variableName + ':' + args.arguments.length + args.arguments[0]?.value; args.handled = true; }")]
        [InlineData("async (d, args) => { args.value = args.variableName + ':' + args.arguments.length + args.arguments[0]?.value; args.handled = true; }")]
        public void UpdateAllFieldsSetsHandledDocumentVariables(string callback)
        {
            // For each field the callback gets the variable name and its quoted arguments, without
            // the \* MERGEFORMAT switch. first has 0 arguments, so arguments[0]?.value is
            // undefined; second has one, "arg one". DATE is not a DOCVARIABLE field and keeps
            // 1.1.2000. Sync and async callbacks must give the same text.
            Assert.Equal("|A:first:0undefined\nB:second:1arg one\n1.1.2000\n", Text(Fields(), $"doc.updateAllFields({callback});"));
        }

        [Fact]
        public void CallbackErrorsAreThrownAfterTheOtherFields()
        {
            string[] result = Text(Fields(), """
                const errors = [];
                const attempt = callback => { try { doc.updateAllFields(callback); } catch (e) { errors.push(e.hostException.InnerException.Message); } };
                attempt((d, args) => { if (args.variableName === "first") throw new Error("boom first"); args.value = "done"; args.handled = true; });
                attempt(() => { throw new Error("boom"); });
                let nested = false;
                attempt(() => { if (!nested) { nested = true; doc.updateAllFields(() => {}); } });
                attempt(() => {});
                globalThis.result = errors.join("|");
                """).Split('|');
            // Three failing attempts give three messages. The fourth attempt throws nothing, and
            // the last part is the saved text.
            Assert.Equal(4, result.Length);
            Assert.Contains("boom first", result[0]);
            // When the callback throws for every field, the errors arrive combined in one
            // aggregate message.
            Assert.Contains("One or more errors", result[1]);
            // Calling updateAllFields from inside its own callback is rejected.
            Assert.Contains("Verschachtelte Aufrufe", result[2]);
            // B was set to done although the callback for A threw first, so one failure does not
            // stop the other fields. Later attempts never set handled, so the values stay.
            Assert.Equal("A:old1\nB:done\n1.1.2000\n", result[3]);
        }

        [Fact]
        public void UnlinkAllFieldsLeavesResultsAsText()
        {
            string saved = Temp(".docx");
            Run($$"""
                const doc = import.meta.DocumentWord_Type.loadDocument({{Js(Fields())}});
                doc.unlinkAllFields();
                doc.saveDocument({{Js(saved)}}, DocumentFormatWord.openXml);
                """);
            using WordprocessingDocument word = WordprocessingDocument.Open(saved, false);
            Body body = word.MainDocumentPart.Document.Body;
            // No simple or complex field markup may remain.
            Assert.Empty(body.Descendants<SimpleField>().Cast<OpenXmlElement>().Concat(body.Descendants<FieldChar>()).Concat(body.Descendants<FieldCode>()));
            // The cached result of each field stays behind as plain text.
            Assert.Equal(["A:old1", "B:old2", "1.1.2000"], body.Elements<Paragraph>().Select(p => p.InnerText));
        }

        [Theory]
        [InlineData("acceptAllChanges", "keep added end")]
        [InlineData("rejectAllChanges", "keep removed end")]
        public void ChangesAreAcceptedOrRejected(string job, string expected)
        {
            // Space preserve keeps the trailing spaces, so the words stay apart in the plain text.
            string docx = Docx(null, new Paragraph(new Run(new Text("keep ") { Space = SpaceProcessingModeValues.Preserve }),
                new InsertedRun(new Run(new Text("added ") { Space = SpaceProcessingModeValues.Preserve })) { Author = "a", Id = "1" },
                new DeletedRun(new Run(new DeletedText("removed ") { Space = SpaceProcessingModeValues.Preserve })) { Author = "a", Id = "2" },
                new Run(new Text("end"))));
            string saved = Temp(".docx");
            // Accepting keeps the insertion and drops the deletion; rejecting does the reverse.
            Assert.Equal($"|{expected}\n", Text(docx, $"doc.{job}(); doc.saveDocument({Js(saved)}, DocumentFormatWord.openXml);"));
            using WordprocessingDocument word = WordprocessingDocument.Open(saved, false);
            // Either job must leave no revision marks behind.
            Assert.Empty(word.MainDocumentPart.Document.Body.Descendants<InsertedRun>().Cast<OpenXmlElement>().Concat(word.MainDocumentPart.Document.Body.Descendants<DeletedRun>()));
        }
    }
}
