using Calvalor.Printing;
using Calvalor.Scripting.SDK.Document.Classes.Settings.Print;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Helper;
using Microsoft.ClearScript;
using System;

namespace Calvalor.Scripting.SDK.Document
{
    /// <summary>
    /// Klasse zum verwalten von Dokumenten.
    /// </summary>
    [SDKClass("Document", null, SDKInitializationType.BeforeExecution, SDKAvailability.Public, true, true, null, false, false)]
    public static class CosmoDocument
    {
        /// <summary>
        /// Druckt ein bestehendes Dokument, das als Parameter filePath übergeben wird.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <param name="options">PrintSettings, welche das Drucken bestimmen</param>
        public static void print(string filePath, [SDKParam(typeof(PrintSettingsTS))] IScriptObject options = null)
        {
            // GetOption turns a missing options object into default PrintSettingsTS, so printing
            // works with only a file path.
            PrintSettingsTS printSettings = PrintSettingsTS.GetOption(options);
            // A parent handle chosen by the script is kept; only when none is set is the current
            // window used.
            if (printSettings.printDialogParentHandle == null)
            {
                // The dialog gets a parent window so it opens attached to the application instead
                // of as a free-floating window.
                IntPtr hWnd = WindowHelper.GetWindowHandle();
                // When no window handle is available the setting stays null and the print helper
                // decides about the dialog parent.
                if (hWnd != IntPtr.Zero)
                {
                    // ToInt32 keeps only the lower 32 bits of the handle; the setting stores it as
                    // an int.
                    printSettings.printDialogParentHandle = hWnd.ToInt32();
                }
            }
            // The underlying print settings instance goes to the print helper; the script-facing
            // wrapper only fills it.
            CosmoPrintHelper.Print(filePath, printSettings.instance);
        }
    }
}
