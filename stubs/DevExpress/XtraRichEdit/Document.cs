// Part of the Word stand-in: the loaded document on its Open XML package, with editing protection,
// saving, DOCVARIABLE fields (simple w:fldSimple and complex w:fldChar fields) and revisions
// (w:ins, w:del).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace DevExpress.XtraRichEdit
{
    public class Document : IDisposable
    {
        private readonly WordprocessingDocument package;
        private readonly Action<CalculateDocumentVariableEventArgs> calculateDocumentVariable;

        internal Document(WordprocessingDocument package, Action<CalculateDocumentVariableEventArgs> calculateDocumentVariable)
        {
            this.package = package;
            this.calculateDocumentVariable = calculateDocumentVariable;
            Revisions = new RevisionCollection(Body);
        }

        private Body Body => package.MainDocumentPart.Document.Body;

        private DocumentProtection Protection => package.MainDocumentPart.DocumentSettingsPart?.Settings?.GetFirstChild<DocumentProtection>();

        public RevisionCollection Revisions { get; }

        /// <summary>
        /// True while an editing restriction is enforced in the settings part.
        /// </summary>
        public bool IsDocumentProtected => Protection?.Enforcement?.Value == true;

        public void Unprotect() => Protection?.Remove();

        /// <summary>
        /// Writes OpenXml and PlainText; other formats throw NotSupportedException.
        /// </summary>
        public void SaveDocument(string path, DocumentFormat format)
        {
            // DevExpress also saves Rtf, Doc, Html and most other formats in its list; this stub
            // has only these two.
            switch (format.Name)
            {
                case "OpenXml":
                    package.Clone(path).Dispose();
                    break;
                case "PlainText":
                    File.WriteAllLines(path, ParagraphTexts());
                    break;
                default:
                    throw new NotSupportedException($"Saving as {format.Name} is not supported.");
            }
        }

        /// <summary>
        /// Raises CalculateDocumentVariable for each DOCVARIABLE field; a handled value becomes the field's result.
        /// </summary>
        public void UpdateAllFields()
        {
            // Only DOCVARIABLE fields get a new result here; other fields such as DATE or PAGE
            // keep the result stored in the file, while DevExpress recalculates those too.
            foreach (SimpleField field in Body.Descendants<SimpleField>().ToList())
            {
                string value = CalculateDocumentVariable(field.Instruction?.Value);
                if (value != null)
                {
                    Run result = TextRun(field.GetFirstChild<Run>(), value);
                    field.RemoveAllChildren<Run>();
                    field.AppendChild(result);
                }
            }
            foreach (ComplexField field in ComplexFields())
            {
                string value = CalculateDocumentVariable(field.Instruction);
                if (value != null)
                {
                    field.End.InsertBeforeSelf(TextRun(field.Result.FirstOrDefault(), value));
                    field.Result.ForEach(run => run.Remove());
                }
            }
        }

        /// <summary>
        /// Leaves each field's current result as plain text.
        /// </summary>
        public void UnlinkAllFields()
        {
            foreach (SimpleField field in Body.Descendants<SimpleField>().ToList())
            {
                RevisionCollection.Unwrap(field);
            }
            foreach (ComplexField field in ComplexFields())
            {
                foreach (Run run in field.Code.Append(field.Begin).Append(field.Separate).Append(field.End).Where(run => run?.Parent != null))
                {
                    run.Remove();
                }
            }
        }

        internal IEnumerable<string> ParagraphTexts() => Body.Descendants<Paragraph>().Select(paragraph => string.Concat(paragraph.Descendants<Text>().Select(text => text.Text)));

        public void Dispose() => package.Dispose();

        /// <summary>
        /// The handled value for a DOCVARIABLE instruction; null for other fields and unhandled events.
        /// </summary>
        private string CalculateDocumentVariable(string instruction)
        {
            List<string> tokens = Regex.Matches(instruction ?? "", "\"([^\"]*)\"|(\\S+)").Select(match => match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value).ToList();
            if (tokens.Count < 2 || !tokens[0].Equals("DOCVARIABLE", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            var arguments = tokens.Skip(2).TakeWhile(token => !token.StartsWith('\\')).Select(token => new Argument(token)).ToList();
            var args = new CalculateDocumentVariableEventArgs(tokens[1], arguments);
            calculateDocumentVariable(args);
            return args.Handled ? args.Value ?? "" : null;
        }

        private static Run TextRun(Run template, string text)
        {
            var run = new Run(new Text(text) { Space = SpaceProcessingModeValues.Preserve });
            if (template?.RunProperties != null)
            {
                run.PrependChild(template.RunProperties.CloneNode(true));
            }
            return run;
        }

        private List<ComplexField> ComplexFields()
        {
            var fields = new List<ComplexField>();
            var open = new Stack<ComplexField>();
            foreach (Run run in Body.Descendants<Run>().ToList())
            {
                FieldCharValues? type = run.GetFirstChild<FieldChar>()?.FieldCharType?.Value;
                if (type == FieldCharValues.Begin)
                {
                    open.Push(new ComplexField { Begin = run });
                }
                else if (open.Count > 0)
                {
                    ComplexField field = open.Peek();
                    if (type == FieldCharValues.Separate)
                    {
                        field.Separate = run;
                    }
                    else if (type == FieldCharValues.End)
                    {
                        field.End = run;
                        fields.Add(open.Pop());
                    }
                    else if (field.Separate == null)
                    {
                        field.Code.Add(run);
                        field.Instruction += string.Concat(run.Elements<FieldCode>().Select(code => code.Text));
                    }
                    else
                    {
                        field.Result.Add(run);
                    }
                }
            }
            return fields;
        }

        private class ComplexField
        {
            public Run Begin, Separate, End;
            public List<Run> Code = new List<Run>(), Result = new List<Run>();
            public string Instruction = "";
        }
    }

    /// <summary>
    /// The tracked insertions and deletions of the document's body.
    /// </summary>
    public class RevisionCollection
    {
        private readonly Body body;

        internal RevisionCollection(Body body)
        {
            this.body = body;
        }

        public void AcceptAll()
        {
            // Only run-level insertions and deletions are handled here, so formatting changes and
            // paragraph-mark revisions stay in the body, while DevExpress accepts or rejects those
            // as well.
            body.Descendants<InsertedRun>().ToList().ForEach(Unwrap);
            body.Descendants<DeletedRun>().ToList().ForEach(deleted => deleted.Remove());
        }

        public void RejectAll()
        {
            body.Descendants<InsertedRun>().ToList().ForEach(inserted => inserted.Remove());
            foreach (DeletedRun deleted in body.Descendants<DeletedRun>().ToList())
            {
                foreach (DeletedText text in deleted.Descendants<DeletedText>().ToList())
                {
                    text.InsertBeforeSelf(new Text(text.Text) { Space = SpaceProcessingModeValues.Preserve });
                    text.Remove();
                }
                Unwrap(deleted);
            }
        }

        internal static void Unwrap(OpenXmlElement element)
        {
            foreach (OpenXmlElement child in element.ChildElements.ToList())
            {
                child.Remove();
                element.InsertBeforeSelf(child);
            }
            element.Remove();
        }
    }

    public class Argument
    {
        internal Argument(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }

    public class CalculateDocumentVariableEventArgs : EventArgs
    {
        internal CalculateDocumentVariableEventArgs(string variableName, IReadOnlyList<Argument> arguments)
        {
            VariableName = variableName;
            Arguments = arguments;
        }

        public string VariableName { get; }

        public IReadOnlyList<Argument> Arguments { get; }

        public string Value { get; set; }

        public bool Handled { get; set; }
    }
}
