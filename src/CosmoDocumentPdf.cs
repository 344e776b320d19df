using Calvalor.Scripting.SDK.Document.Classes;
using Calvalor.Scripting.SDK.Document.Classes.Settings;
using Calvalor.Scripting.SDK.Document.Classes.Settings.Print;
using Calvalor.Scripting.SDK.Document.Enum;
using Calvalor.Scripting.SDK.Document.Helper;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;
using Microsoft.ClearScript.JavaScript;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace Calvalor.Scripting.SDK.Document
{
    /// <summary>
    /// Klasse zum verwalten von Pdf-Dokumenten.
    /// </summary>
    [SDKClass("DocumentPdf", null, SDKInitializationType.BeforeExecution, SDKAvailability.Public, true, true, null, false, false)]
    public static class CosmoDocumentPdf
    {
        /// <summary>
        /// Druckt ein bestehendes Dokument, das als Parameter filePath übergeben wird.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <param name="options">PrintSettings, welche das Drucken bestimmen</param>
        public static void print(string filePath, [SDKParam(typeof(PrintSettingsTS))] IScriptObject options = null)
        {
            // Same behavior as Document.print, including the fallback for the dialog parent
            // window.
            CosmoDocument.print(filePath, options);
        }

        #region PDF Encrypt/Decrypt
        /// <summary>
        /// Entfernt den Schutz einer Pdf-Datei basierend auf einer PDF-Schutzeinstellungen die von einem Benutzer bereitgestellt werden.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <param name="options">PdfSecuritySettings, welche das geschützte PDF entschlüsselt</param>
        public static void decrypt(string filePath, [SDKParam(typeof(PdfSecuritySettings))] IScriptObject options = null)
        {
            // With no options the default settings are used, which carry no password, so an
            // encrypted file then opens only if it needs none.
            PdfSecuritySettings pdfSecuritySettings = PdfSecuritySettings.GetOption(options);
            // Decrypts in place: the source file is also the target and is overwritten; true means
            // the stream is detached so the file is not held open.
            PdfEncryptionHelper.DecryptPDF(filePath, pdfSecuritySettings.instance, true);
        }

        /// <summary>
        /// Verschlüsselt eine Pdf-Datei anhand PDF-Schutzeinstellungen die von einem Benutzer bereitgestellt werden.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <param name="options">PdfSecuritySettings, welche das PDF verschlüsseln</param>
        public static void encrypt(string filePath, [SDKParam(typeof(PdfSecuritySettings))] IScriptObject options = null)
        {
            // Encryption settings double as the open password, so an already encrypted file must
            // share the user password of the new settings.
            PdfSecuritySettings pdfSecuritySettings = PdfSecuritySettings.GetOption(options);
            // Overwrites the source file with the newly encrypted version.
            PdfEncryptionHelper.EncryptPDF(filePath, pdfSecuritySettings.instance, true);
        }

        /// <summary>
        /// Ändert die Verschlüsselung einer Pdf-Datei anhand PDF-Schutzeinstellungen die von einem Benutzer bereitgestellt werden.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <param name="oldOptions">PdfSecuritySettings, welche das PDF entschlüsseln</param>
        /// <param name="newOptions">PdfSecuritySettings, welche das PDF erneut verschlüsseln</param>
        public static void changeEncryption(string filePath, [SDKParam(typeof(PdfSecuritySettings))] IScriptObject oldOptions = null, [SDKParam(typeof(PdfSecuritySettings))] IScriptObject newOptions = null)
        {
            // Old settings supply the password that opens the file.
            PdfSecuritySettings oldSecuritySettings = PdfSecuritySettings.GetOption(oldOptions);
            // New settings decide the protection of the written file; a default object here writes
            // the file without encryption.
            PdfSecuritySettings newSecuritySettings = PdfSecuritySettings.GetOption(newOptions);
            // Source and target are the same path, so the file is rewritten in place.
            PdfEncryptionHelper.ChangePDFEncryption(filePath, oldSecuritySettings.instance, newSecuritySettings.instance, true);
        }

        #region Attachments

        /// <summary>
        /// Versucht alle im PDF angehängte Dateien zurückzugeben. Gäbe es keine, wird ein leeres Array zurückgegeben.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <returns>PdfAttachments[]</returns>
        [SDKReturnType(typeof(PdfAttachment[]), IsJsType = true)]
        public static object getAttachments(string filePath)
        {
            // Each call opens the file and disposes the helper at the end of the using block, so
            // nothing stays locked between calls.
            using (PdfFileHelper pdfFileHelper = new PdfFileHelper(filePath))
            {
                // Every library attachment is wrapped into a PdfAttachment, converted to a script
                // object and returned as a JavaScript array; a file without attachments gives an
                // empty array.
                return pdfFileHelper.GetAttachments().ConvertAll(x => new PdfAttachment(x).ToJavaScriptObject()).ToArray().ConvertToJsArray();
            }
        }

        /// <summary>
        /// Fügt dem PDF neue Anhänge hinzu.
        /// Es werden keine bestehende Anhänge entfernt oder überschrieben.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <param name="attachments">Pfade der Anhänge als Typ string[] </param>
        public static void addAttachments(string filePath, [SDKParam(typeof(string[]))] IList attachments)
        {
            using (PdfFileHelper pdfFileHelper = new PdfFileHelper(filePath))
            {
                // The script array must hold only strings; each path has to exist, and the PDF is
                // saved after all files are attached.
                pdfFileHelper.AddAttachments(attachments.ToArray<string>());
            }
        }

        /// <summary>
        /// Ueberladene Methode of <see cref="addAttachments(string, IList)"/>
        /// Der Unterschied besteht darin, dass ein Datenobjekt vom Typ <see cref="PdfAttachment"/> im Parameter übergeben wert, welches der Pdf hinzugefügt wird.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <param name="attachments">Pfade der Anhänge als Typ <see cref="PdfAttachment"/></param>
        public static void addAttachmentsExtended(string filePath, [SDKParam(typeof(PdfAttachment[]))] IList attachments)
        {
            // Each script object is converted into a PdfAttachment before the PDF is opened, so a
            // bad entry fails without touching the file.
            PdfAttachment[] attachmentInstances = System.Array.ConvertAll<IScriptObject, PdfAttachment>(attachments.ToArray<IScriptObject>(), PdfAttachment.GetOption);
            using (PdfFileHelper pdfFileHelper = new PdfFileHelper(filePath))
            {
                // An empty list throws in the helper; the PDF is saved only after all attachments
                // are added.
                pdfFileHelper.AddAttachments(attachmentInstances);
            }
        }

        /// <summary>
        /// Diese Method entfernt ein Anhang anhand des Anhangsindex.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <param name="index">Index im Anhangsarray als integer</param>
        /// <returns>Erfolg der Aktion als bool ausgegeben</returns>
        public static bool removeAttachment(string filePath, int index)
        {
            // The index counts from zero in the order GetAttachments returns; an index out of
            // range throws instead of returning false.
            using (PdfFileHelper pdfFileHelper = new PdfFileHelper(filePath))
            {
                // The file is written back only when the removal succeeded.
                return pdfFileHelper.RemoveAttachment(index);
            }
        }
        #endregion

        #region Metadata

        /// <summary>
        /// Diese Method gibt die eingebetteten Metadaten einer Pdf zurück.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <returns>Inhalt der Metadaten aus der PDF-Datei</returns>
        public static string getMetadata(string filePath)
        {
            using (PdfFileHelper pdfFileHelper = new PdfFileHelper(filePath))
            {
                // The returned text is the raw metadata string stored in the PDF.
                return pdfFileHelper.GetMetadata();
            }
        }

        /// <summary>
        /// Diese Method setzt die eingebetteten Metadaten einer Pdf.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <param name="metadata">Metadaten als string</param>
        public static void setMetadata(string filePath, string metadata)
        {
            using (PdfFileHelper pdfFileHelper = new PdfFileHelper(filePath))
            {
                // Saves the file in place right after replacing the metadata.
                pdfFileHelper.SetMetadata(metadata);
            }
        }

        #endregion

        /// <summary>
        /// Diese Method gibt den Text der PDF-Datei zurück.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <returns>Text eines Dokuments</returns>
        public static string getText(string filePath)
        {
            using (PdfFileHelper pdfFileHelper = new PdfFileHelper(filePath))
            {
                // Returns the text of the whole document in one string.
                return pdfFileHelper.GetText();
            }
        }

        /// <summary>
        /// Diese Method gibt die Anzahl der Seiten einer PDF-Datei zurück.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <returns>Anzahl der Seiten als int</returns>
        public static int getPageCount(string filePath)
        {
            using (PdfFileHelper pdfFileHelper = new PdfFileHelper(filePath))
            {
                // Gives the total page count, which is one more than the highest zero-based page
                // index that getImages accepts.
                return pdfFileHelper.GetPageCount();
            }
        }

        /// <summary>
        /// Diese Method fügt eine valide XML-Datei an die PDF-Datei an.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <param name="options">PdfZugferdSettings welche die XML-Daten anhängt</param>
        public static void attachZugferdInvoice(string filePath, [SDKParam(typeof(ZugferdSettings))] IScriptObject options = null)
        {
            // Version and conformance level are script enum objects; their id is cast straight to
            // the matching DevExpress enum, so the ids must line up with its values.
            ZugferdSettings zugferdSettings = ZugferdSettings.GetOption(options);
            using (PdfFileHelper pdfFileHelper = new PdfFileHelper(filePath))
            {
                // The XML file must exist; the invoice is embedded and the PDF is saved in place.
                pdfFileHelper.AttachZugferdInvoice(zugferdSettings.xmlPath, (DevExpress.Pdf.PdfZugferdVersion)zugferdSettings.version.id, (DevExpress.Pdf.PdfZugferdConformanceLevel)zugferdSettings.conformanceLevel.id);
            }
        }

        #region Images

        /// <summary>
        /// Diese Method gibt die Bilder der PDF-Datei bzw. den Bildern einer Seite als Bytearray zurück.
        /// </summary>
        /// <param name="filePath">Pfad der Datei</param>
        /// <param name="page">Seite hinzufügen, ist nicht zwingend notwendig</param>
        /// <returns>bitmapdata as ITypedArray<byte>[]</returns>
        [SDKReturnType(typeof(ITypedArray<byte>[]), IsJsType = true)]
        public static object getImages(string filePath, int page = -1)
        {
            // page is zero-based; the default -1 collects images from every page.
            using (PdfFileHelper pdfFileHelper = new PdfFileHelper(filePath))
            {
                System.Collections.Generic.List<Bitmap> bitmapList = pdfFileHelper.GetImages(page);
                // Capacity is preset to the number of bitmaps, because each one yields exactly one
                // byte array.
                System.Collections.Generic.List<ITypedArray<byte>> bitmapDataList = new System.Collections.Generic.List<ITypedArray<byte>>(bitmapList.Count);
                foreach (Bitmap bitmap in bitmapList)
                {
                    using (bitmap)
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        // Each bitmap is stored as BMP, so scripts receive complete BMP files with
                        // header, not raw pixel data.
                        bitmap.Save(ms, ImageFormat.Bmp);
                        // Copies the stream bytes into a JavaScript typed array before the stream
                        // is disposed.
                        bitmapDataList.Add(ms.ToArray().ToJsTypedArray());
                    }
                }
                // The result keeps page order and, within a page, the order the library returns
                // images in.
                return bitmapDataList.ToArray().ConvertToJsArray();
            }
        }
        #endregion

        #region Merge

        /// <summary>
        /// Diese Method merged eine oder mehrere PDF-Dateien miteinander und speichert sie im angegebenen Zielpfad.
        /// </summary>
        /// <param name="targetFile">Dateipfad der Datei, welche die gemergten PDFs speichern soll.</param>
        /// <param name="filesToMerge">Dateipfade der PDFs, welche gemergt werden sollen.</param>
        public static void merge(string targetFile, [SDKParam(typeof(string[]))] IList filesToMerge)
        {
            // An existing target file is kept and the sources are appended after its pages; a
            // missing target is newly created.
            PdfFileHelper.Merge(targetFile, filesToMerge.ToArray<string>());
        }
        #endregion
        #endregion
    }
}
