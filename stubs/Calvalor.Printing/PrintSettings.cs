// Stand-in for the print library's settings classes, with the members that the plug-in's wrappers
// read and write.
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.Pdf;

namespace Calvalor.Printing.Settings
{
    public class PrintSettings
    {
        public string PrinterName { get; set; }

        public bool FallbackToDefault { get; set; }

        public bool WaitForCompletion { get; set; }

        public bool ShowPrintDialog { get; set; }

        public int? PrintDialogParentHandle { get; set; }

        public short Copies { get; set; } = 1;

        public Duplex Duplex { get; set; } = Duplex.Default;

        public short FromPage { get; set; }

        public short ToPage { get; set; }

        public bool Collate { get; set; }

        public bool PrintToFile { get; set; }

        public string OutputFilePath { get; set; }

        public PDFPrintSettings PdfPrintSettings { get; set; } = new PDFPrintSettings();

        public TextFilePrintSettings TextPrintSettings { get; set; } = new TextFilePrintSettings();

        public WordPrintSettings WordPrintSettings { get; set; } = new WordPrintSettings();

        public WorkbookPrintSettings WorkbookPrintSettings { get; set; } = new WorkbookPrintSettings();
    }

    public class PDFPrintSettings
    {
        public bool DetachStreamAfterLoadComplete { get; set; }

        public bool IgnorePDFSecuritySettings { get; set; }

        public PdfPrintPageOrientation PageOrientation { get; set; }

        public PdfPrintScaleMode ScaleMode { get; set; }

        public float Scale { get; set; } = 100;

        public string Password { get; set; }
    }

    public class TextFilePrintSettings
    {
        public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 10);
    }

    public class WordPrintSettings
    {
        public DevExpress.XtraRichEdit.DocumentFormat DocumentFormat { get; set; } = new DevExpress.XtraRichEdit.DocumentFormat(0);

        public string Password { get; set; }
    }

    public class WorkbookPrintSettings
    {
        public DevExpress.Spreadsheet.PageOrientation PageOrientation { get; set; }

        public bool FitToPage { get; set; }

        public int FitToWidth { get; set; }

        public int FitToHeight { get; set; }

        public bool AutoPageBreaks { get; set; }

        public bool PrintHeadings { get; set; }

        public bool PrintGridlines { get; set; }

        public bool BlackAndWhite { get; set; }

        public int Scale { get; set; } = 100;

        public DevExpress.Spreadsheet.DocumentFormat DocumentFormat { get; set; } = new DevExpress.Spreadsheet.DocumentFormat(0);

        public string Password { get; set; }
    }
}
