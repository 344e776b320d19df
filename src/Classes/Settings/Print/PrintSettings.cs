/*
 * Wraps the printing library's settings objects so scripts can read and write them as plain
 * properties: each wrapper class holds an inner settings instance, and every property getter and
 * setter forwards to it. A wrapper is built either empty, with the inner object's own defaults, or
 * from a script object, where each named property is read and falls back to the value the fresh
 * inner object already holds. PrintSettingsTS builds its four nested format-specific wrappers
 * through their GetOption methods, so a missing nested script object yields default settings
 * rather than null. Enum-like properties convert between a wrapper's numeric id and the library's
 * own enum or format type.
 */
using Calvalor.Printing.Settings;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace Calvalor.Scripting.SDK.Document.Classes.Settings.Print
{
    /// <summary>
    /// Script-facing view of the general print settings; the inner PrintSettings is the only store,
    /// so this wrapper keeps no values of its own.
    /// </summary>
    [SDKInterface("PrintSettings", Inline = true)]
    public class PrintSettingsTS
    {
        /// <summary>
        /// Backing settings object read and written by every property below; being internal, it is
        /// reachable from other code in the assembly but not exposed to scripts.
        /// </summary>
        internal PrintSettings instance;

        [SDKIgnore]
        public PrintSettingsTS()
        {
            // Starts from the library's default settings; the script-object constructor chains
            // here, so these defaults become the fallbacks for every property it reads.
            this.instance = new PrintSettings();
        }

        [SDKIgnore]
        public PrintSettingsTS(IScriptObject scriptObject) : this()
        {
            // Each read passes the current inner value as its fallback, so a property absent from
            // the script object leaves the default untouched; e.g. a script object holding only
            // copies: 2 keeps the default printer name and sets Copies to 2.
            printerName = scriptObject.GetStringProperty("printerName", instance.PrinterName);
            fallbackToDefault = scriptObject.GetProperty<bool>("fallbackToDefault", instance.FallbackToDefault);
            waitForCompletion = scriptObject.GetProperty<bool>("waitForCompletion", instance.WaitForCompletion);
            showPrintDialog = scriptObject.GetProperty<bool>("showPrintDialog", instance.ShowPrintDialog);
            printDialogParentHandle = scriptObject.GetProperty<int?>("printDialogParentHandle", instance.PrintDialogParentHandle);
            // GetShortProperty yields a nullable short that is unwrapped here; the fallback handed
            // to it is the inner object's current value.
            copies = scriptObject.GetShortProperty("copies", instance.Copies).Value;
            // The duplex wrapper is built from the nested script value with the current inner
            // duplex, as an integer, as its default, then written back through the duplex setter.
            duplex = new Enum.Duplex(scriptObject.GetScriptObjectProperty("duplex"), (int)instance.Duplex);
            fromPage = scriptObject.GetShortProperty("fromPage", instance.FromPage).Value;
            toPage = scriptObject.GetShortProperty("toPage", instance.ToPage).Value;
            collate = scriptObject.GetProperty<bool>("collate", instance.Collate);
            printToFile = scriptObject.GetProperty<bool>("printToFile", instance.PrintToFile);
            outputFilePath = scriptObject.GetStringProperty("outputFilePath", instance.OutputFilePath);

            // Nested settings come from GetOption, so a missing nested object gives a wrapper with
            // defaults; each setter then replaces the matching inner settings object with the
            // wrapper's instance.
            pdfPrintSettings = PdfPrintSettingsTS.GetOption(scriptObject.GetScriptObjectProperty("pdfPrintSettings"));
            textFilePrintSettings = TextFilePrintSettingsTS.GetOption(scriptObject.GetScriptObjectProperty("textFilePrintSettings"));
            wordPrintSettings = WordPrintSettingsTS.GetOption(scriptObject.GetScriptObjectProperty("wordPrintSettings"));
            workbookPrintSettings = WorkbookPrintSettingsTS.GetOption(scriptObject.GetScriptObjectProperty("workbookPrintSettings"));
        }

        [SDKPropertyType(typeof(string), true)]
        public string printerName { get => instance.PrinterName; set => instance.PrinterName = value; }

        [SDKPropertyType(typeof(bool), true)]
        public bool fallbackToDefault { get => instance.FallbackToDefault; set => instance.FallbackToDefault = value; }

        [SDKPropertyType(typeof(bool), true)]
        public bool waitForCompletion { get => instance.WaitForCompletion; set => instance.WaitForCompletion = value; }

        [SDKPropertyType(typeof(bool), true)]
        public bool showPrintDialog { get => instance.ShowPrintDialog; set => instance.ShowPrintDialog = value; }

        /// <summary>
        /// Nullable, so a null value is stored in the inner settings unchanged.
        /// </summary>
        [SDKPropertyType(typeof(int?), true)]
        public int? printDialogParentHandle { get => instance.PrintDialogParentHandle; set => instance.PrintDialogParentHandle = value; }

        [SDKPropertyType(typeof(short), true)]
        public short copies { get => instance.Copies; set => instance.Copies = value; }

        [SDKPropertyType(typeof(Enum.Duplex), true)]
        public Enum.Duplex duplex
        {
            // Looked up from the inner enum's numeric value on every read; a write stores only the
            // wrapper's id, cast to the printing enum.
            get => Enum.Duplex.GetFromInt((int)instance.Duplex);
            set => instance.Duplex = (Duplex)value.id;
        }

        [SDKPropertyType(typeof(short), true)]
        public short fromPage { get => instance.FromPage; set => instance.FromPage = value; }

        [SDKPropertyType(typeof(short), true)]
        public short toPage { get => instance.ToPage; set => instance.ToPage = value; }

        [SDKPropertyType(typeof(bool), true)]
        public bool collate { get => instance.Collate; set => instance.Collate = value; }

        [SDKPropertyType(typeof(bool), true)]
        public bool printToFile { get => instance.PrintToFile; set => instance.PrintToFile = value; }

        [SDKPropertyType(typeof(string), true)]
        public string outputFilePath { get => instance.OutputFilePath; set => instance.OutputFilePath = value; }

        /// <summary>
        /// The getter wraps the inner nested settings in a new wrapper on every read; the setter
        /// dereferences the wrapper's instance, so it needs a non-null value.
        /// </summary>
        [SDKPropertyType(typeof(PdfPrintSettingsTS), true)]
        public PdfPrintSettingsTS pdfPrintSettings { get => new PdfPrintSettingsTS(instance.PdfPrintSettings); set => instance.PdfPrintSettings = value.instance; }

        [SDKPropertyType(typeof(TextFilePrintSettingsTS), true)]
        public TextFilePrintSettingsTS textFilePrintSettings { get => new TextFilePrintSettingsTS(instance.TextPrintSettings); set => instance.TextPrintSettings = value.instance; }

        [SDKPropertyType(typeof(WordPrintSettingsTS), true)]
        public WordPrintSettingsTS wordPrintSettings { get => new WordPrintSettingsTS(instance.WordPrintSettings); set => instance.WordPrintSettings = value.instance; }

        [SDKPropertyType(typeof(WorkbookPrintSettingsTS), true)]
        public WorkbookPrintSettingsTS workbookPrintSettings { get => new WorkbookPrintSettingsTS(instance.WorkbookPrintSettings); set => instance.WorkbookPrintSettings = value.instance; }

        /// <summary>
        /// Used where a script object may be absent: null yields default settings instead of
        /// reaching the parsing constructor.
        /// </summary>
        internal static PrintSettingsTS GetOption(IScriptObject scriptObject)
        {
            if (scriptObject == null)
                return new PrintSettingsTS();
            else
                return new PrintSettingsTS(scriptObject);
        }
    }

    /// <summary>
    /// Script view of text-file printing, exposing only the name and size of the inner Font.
    /// </summary>
    [SDKInterface("TextFilePrintSettings", Inline = true)]
    public class TextFilePrintSettingsTS
    {
        internal TextFilePrintSettings instance;

        [SDKIgnore]
        public TextFilePrintSettingsTS()
        {
            this.instance = new TextFilePrintSettings();
        }

        /// <summary>
        /// Wraps an existing settings object instead of creating one; the PrintSettingsTS getter
        /// uses it so that reads show the stored inner object.
        /// </summary>
        [SDKIgnore]
        internal TextFilePrintSettingsTS(TextFilePrintSettings instance)
        {
            this.instance = instance;
        }

        [SDKIgnore]
        public TextFilePrintSettingsTS(IScriptObject scriptObject) : this()
        {
            // Name is set before size, and each setter builds a new Font from the other part's
            // current value; e.g. fontName "Arial" and fontSize 12 first give Font("Arial",
            // default size), then Font("Arial", 12).
            fontName = scriptObject.GetStringProperty("fontName", instance.Font.Name);
            fontSize = scriptObject.GetProperty<float>("fontSize", instance.Font.Size);
        }

        [SDKPropertyType(typeof(string), true)]
        public string fontName 
        { 
            get => instance.Font.Name;  
            // A System.Drawing Font cannot be changed once created, so altering its name means
            // creating a whole new Font that keeps the current size.
            set => instance.Font = new Font(value, instance.Font.Size); 
        }

        [SDKPropertyType(typeof(float), true)]
        public float fontSize
        {
            get => instance.Font.Size;
            // Same as fontName: a new Font is created that keeps the current name and takes the
            // new size.
            set => instance.Font = new Font(instance.Font.Name, value);
        }

        internal static TextFilePrintSettingsTS GetOption(IScriptObject scriptObject)
        {
            if (scriptObject == null)
                return new TextFilePrintSettingsTS();
            else
                return new TextFilePrintSettingsTS(scriptObject);
        }
    }

    /// <summary>
    /// Script view of Word printing settings: the document format and a password.
    /// </summary>
    [SDKInterface("WordPrintSettings", Inline = true)]
    public class WordPrintSettingsTS
    {
        internal WordPrintSettings instance;

        [SDKIgnore]
        public WordPrintSettingsTS()
        {
            this.instance = new WordPrintSettings();
        }

        [SDKIgnore]
        internal WordPrintSettingsTS(WordPrintSettings instance)
        {
            this.instance = instance;
        }

        [SDKIgnore]
        public WordPrintSettingsTS(IScriptObject scriptObject) : this()
        {
            // The format default comes from parsing the inner DocumentFormat's string form as an
            // integer, as the getter does; the id then goes back into the inner settings through
            // the rich-edit DocumentFormat(int) constructor.
            documentFormat = new Enum.DocumentFormatWord(scriptObject.GetScriptObjectProperty("documentFormat"), Convert.ToInt32(instance.DocumentFormat.ToString()));
            password = scriptObject.GetStringProperty("password", instance.Password);
        }

        [SDKPropertyType(typeof(Enum.DocumentFormatWord), true)]
        public Enum.DocumentFormatWord documentFormat
        {
            get => Enum.DocumentFormatWord.GetFromInt(Convert.ToInt32(instance.DocumentFormat.ToString()));
            // Builds a rich-edit DocumentFormat from the wrapper's id; the getter recovers that id
            // by parsing the format's string form.
            set => instance.DocumentFormat = new DevExpress.XtraRichEdit.DocumentFormat(value.id);
        }

        [SDKPropertyType(typeof(string), true)]
        public string password { get => instance.Password; set => instance.Password = value; }

        internal static WordPrintSettingsTS GetOption(IScriptObject scriptObject)
        {
            if (scriptObject == null)
                return new WordPrintSettingsTS();
            else
                return new WordPrintSettingsTS(scriptObject);
        }
    }

    /// <summary>
    /// Script view of workbook printing settings: layout and fitting options, format and password.
    /// </summary>
    [SDKInterface("WorkbookPrintSettings", Inline = true)]
    public class WorkbookPrintSettingsTS
    {
        internal WorkbookPrintSettings instance;

        [SDKIgnore]
        public WorkbookPrintSettingsTS()
        {
            this.instance = new WorkbookPrintSettings();
        }

        [SDKIgnore]
        internal WorkbookPrintSettingsTS(WorkbookPrintSettings instance)
        {
            this.instance = instance;
        }

        [SDKIgnore]
        public WorkbookPrintSettingsTS(IScriptObject scriptObject) : this()
        {
            // Same fallback pattern as the other wrappers: orientation and format default to the
            // inner enum or format's numeric value, and the remaining values to the inner object's
            // current settings.
            pageOrientation = new Enum.WorkbookPrintPageOrientation(scriptObject.GetScriptObjectProperty("pageOrientation"), (int)instance.PageOrientation);
            fitToPage = scriptObject.GetProperty<bool>("fitToPage", instance.FitToPage);
            fitToWidth = scriptObject.GetProperty<int>("fitToWidth", instance.FitToWidth);
            fitToHeight = scriptObject.GetProperty<int>("fitToHeight", instance.FitToHeight);
            autoPageBreaks = scriptObject.GetProperty<bool>("autoPageBreaks", instance.AutoPageBreaks);
            printHeadings = scriptObject.GetProperty<bool>("printHeadings", instance.PrintHeadings);
            printGridlines = scriptObject.GetProperty<bool>("printGridlines", instance.PrintGridlines);
            blackAndWhite = scriptObject.GetProperty<bool>("blackAndWhite", instance.BlackAndWhite);
            scale = scriptObject.GetProperty<int>("scale", instance.Scale);
            documentFormat = new Enum.DocumentFormatExcel(scriptObject.GetScriptObjectProperty("documentFormat"), Convert.ToInt32(instance.DocumentFormat.ToString()));
            password = scriptObject.GetStringProperty("password", instance.Password);
        }

        [SDKPropertyType(typeof(Enum.WorkbookPrintPageOrientation), true)]
        public Enum.WorkbookPrintPageOrientation pageOrientation
        {
            get => Enum.WorkbookPrintPageOrientation.GetFromInt((int)instance.PageOrientation); 
            // Stores the wrapper's id as the spreadsheet library's PageOrientation value.
            set => instance.PageOrientation = (DevExpress.Spreadsheet.PageOrientation)value.id;
        }

        [SDKPropertyType(typeof(bool), true)]
        public bool fitToPage { get => instance.FitToPage; set => instance.FitToPage = value; }

        [SDKPropertyType(typeof(int), true)]
        public int fitToWidth { get => instance.FitToWidth; set => instance.FitToWidth = value; }

        [SDKPropertyType(typeof(int), true)]
        public int fitToHeight { get => instance.FitToHeight; set => instance.FitToHeight = value; }

        [SDKPropertyType(typeof(bool), true)]
        public bool autoPageBreaks { get => instance.AutoPageBreaks; set => instance.AutoPageBreaks = value; }

        [SDKPropertyType(typeof(bool), true)]
        public bool printHeadings { get => instance.PrintHeadings; set => instance.PrintHeadings = value; }

        [SDKPropertyType(typeof(bool), true)]
        public bool printGridlines { get => instance.PrintGridlines; set => instance.PrintGridlines = value; }

        [SDKPropertyType(typeof(bool), true)]
        public bool blackAndWhite { get => instance.BlackAndWhite; set => instance.BlackAndWhite = value; }

        [SDKPropertyType(typeof(int), true)]
        public int scale { get => instance.Scale; set => instance.Scale = value; }

        [SDKPropertyType(typeof(Enum.DocumentFormatExcel), true)]
        public Enum.DocumentFormatExcel documentFormat
        {
            get => Enum.DocumentFormatExcel.GetFromInt(Convert.ToInt32(instance.DocumentFormat.ToString()));
            // Uses the spreadsheet DocumentFormat type, unlike the Word wrapper, which builds a
            // rich-edit DocumentFormat.
            set => instance.DocumentFormat = new DevExpress.Spreadsheet.DocumentFormat(value.id);
        }

        [SDKPropertyType(typeof(string), true)]
        public string password { get => instance.Password; set => instance.Password = value; }


        /// <summary>
        /// Null gives a wrapper with the inner object's defaults; otherwise each workbook property
        /// is read from the script object with those defaults as fallbacks.
        /// </summary>
        internal static WorkbookPrintSettingsTS GetOption(IScriptObject scriptObject)
        {
            if (scriptObject == null)
                return new WorkbookPrintSettingsTS();
            else
                return new WorkbookPrintSettingsTS(scriptObject);
        }
    }
}
