// Stand-in for the print library's helper. A printer is a device: instead of printing, Print writes
// one job record to the settings' output file when PrintToFile is set, else to standard output.
using System;
using System.IO;
using Calvalor.Printing.Settings;

namespace Calvalor.Printing
{
    public static class CosmoPrintHelper
    {
        public static void Print(string filePath, PrintSettings settings)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("The file to print does not exist.", filePath);
            }
            string kind = Path.GetExtension(filePath).ToLowerInvariant() switch
            {
                ".pdf" => $"pdf: orientation {settings.PdfPrintSettings.PageOrientation}, scale mode {settings.PdfPrintSettings.ScaleMode}, scale {settings.PdfPrintSettings.Scale}",
                ".doc" or ".docx" or ".docm" or ".dotx" or ".rtf" or ".odt" => $"word: format {settings.WordPrintSettings.DocumentFormat}",
                ".xls" or ".xlsx" or ".xlsm" or ".csv" => $"workbook: orientation {settings.WorkbookPrintSettings.PageOrientation}, scale {settings.WorkbookPrintSettings.Scale}",
                _ => $"text: font {settings.TextPrintSettings.Font.Name} {settings.TextPrintSettings.Font.Size}"
            };
            string record = string.Join(Environment.NewLine,
                $"file: {Path.GetFullPath(filePath)}",
                $"printer: {(string.IsNullOrEmpty(settings.PrinterName) ? "default" : settings.PrinterName)}",
                $"copies: {settings.Copies}",
                $"duplex: {settings.Duplex}",
                $"pages: {settings.FromPage}-{settings.ToPage}",
                $"collate: {settings.Collate}",
                kind) + Environment.NewLine;
            if (settings.PrintToFile)
            {
                File.WriteAllText(settings.OutputFilePath, record);
            }
            else
            {
                Console.Out.Write(record);
            }
        }
    }
}
