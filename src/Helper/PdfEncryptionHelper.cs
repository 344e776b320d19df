/*
 * Rewrites PDF files with new encryption settings using the DevExpress PdfDocumentProcessor. Every
 * public overload funnels into CreateNewPDF, which validates paths and options, opens the source
 * with the old options' user password and saves to the target with the new options. Decryption
 * saves with a freshly constructed PdfEncryptionOptions, encryption passes the same options as
 * both old and new, and a change passes two different ones. The single-path overloads write back
 * over the source file with overwrite fixed to true.
 */
using DevExpress.Pdf;
using System;
using System.IO;

namespace Calvalor.Scripting.SDK.Document.Helper
{
    /// <summary>
    /// Helper class to encrypt and decrypt PDFs
    /// </summary>
    internal static class PdfEncryptionHelper
    {
        /// <summary>
        /// Verschlüsselung einer PDF-Datei entfernen
        /// </summary>
        public static void DecryptPDF(string filePath, PdfEncryptionOptions encryptionOptions, bool detachStream = true)
        {
            // The source is opened with the given options' password and saved with
            // default-constructed options in their place.
            CreateNewPDF(filePath, filePath, encryptionOptions, new PdfEncryptionOptions(), true, detachStream);
        }

        /// <summary>
        /// Verschlüsselung einer PDF-Datei entfernen
        /// </summary>
        public static void DecryptPDF(string fileSourcePath, string fileTargetPath, PdfEncryptionOptions encryptionOptions, bool overwrite = true, bool detachStream = false)
        {
            CreateNewPDF(fileSourcePath, fileTargetPath, encryptionOptions, new PdfEncryptionOptions(), overwrite, detachStream);
        }

        /// <summary>
        /// Verschlüsselung einer PDF-Datei
        /// </summary>
        public static void EncryptPDF(string filePath, PdfEncryptionOptions encryptionOptions, bool detachStream = true)
        {
            // The same options serve as old and new, so their user password is also offered if the
            // source already asks for one.
            CreateNewPDF(filePath, filePath, encryptionOptions, encryptionOptions, true, detachStream);
        }

        /// <summary>
        /// Verschlüsselung einer PDF-Datei
        /// </summary>
        public static void EncryptPDF(string fileSourcePath, string fileTargetPath, PdfEncryptionOptions encryptionOptions, bool overwrite = true, bool detachStream = false)
        {
            CreateNewPDF(fileSourcePath, fileTargetPath, encryptionOptions, encryptionOptions, overwrite, detachStream);
        }

        /// <summary>
        /// Ändern der Verschlüsselung einer PDF-Datei
        /// </summary>
        public static void ChangePDFEncryption(string filePath, PdfEncryptionOptions oldPdfEncryption, PdfEncryptionOptions newPdfEncryption, bool detachStream = true)
        {
            CreateNewPDF(filePath, filePath, oldPdfEncryption, newPdfEncryption, true, detachStream);
        }

        /// <summary>
        /// Ändern der Verschlüsselung einer PDF-Datei
        /// </summary>
        public static void ChangePDFEncryption(string fileSourcePath, string fileTargetPath, PdfEncryptionOptions oldPdfEncryption, PdfEncryptionOptions newPdfEncryption, bool overwrite = true, bool detachStream = false)
        {
            CreateNewPDF(fileSourcePath, fileTargetPath, oldPdfEncryption, newPdfEncryption, overwrite, detachStream);
        }

        /// <summary>
        /// Generische Methode zum ändern resp. entfernen der Verschlüsselung einer PDF-Datei
        /// </summary>
        private static void CreateNewPDF(string fileSourcePath, string fileTargetPath, PdfEncryptionOptions oldEncryptionOptions, PdfEncryptionOptions newEncryptionOptions, bool overwrite = true, bool detachStream = false)
        {
            // Checks run in this order and the first failing one throws, so a missing source is
            // reported before any problem with the target directory or the options.
            if (string.IsNullOrWhiteSpace(fileSourcePath))
            {
                throw new ArgumentNullException("fileSourcePath", "Es wurde kein Quellpfad für die Datei übergeben.");
            }
            if (string.IsNullOrWhiteSpace(fileTargetPath))
            {
                throw new ArgumentNullException("fileTargetPath", "Es wurde kein Zielpfad für die Datei übergeben.");
            }
            if (!File.Exists(fileSourcePath))
            {
                throw new FileNotFoundException("Die angegebene Datei wurde nicht gefunden oder sie besitzen nicht über notwendige Zugriffsrechte.", fileSourcePath);
            }
            FileInfo fi = new FileInfo(fileTargetPath);
            // Only the target's directory must exist; the target file itself may be absent and is
            // then created by the save.
            if (!Directory.Exists(fi.DirectoryName))
            {
                throw new DirectoryNotFoundException("Das Ablageverzeichnis der Datei wurde nicht gefunden oder sie besitzen nicht über notwendige Zugriffsrechte.");
            }
            // When source and target are the same path the file always exists here, which is why
            // the in-place overloads pass overwrite as true.
            if (fi.Exists)
            {
                if (overwrite == false)
                {
                    throw new Exception("Der Vorgang kann nicht fortgesetzt werden, da bereits eine Datei mit diesem Namen am angegebenen Ablageverzeichnispfad existiert.");
                }
            }
            if (oldEncryptionOptions == null)
            {
                throw new ArgumentNullException("oldEncryptionOptions", "Der übergebene Parameter verweist nicht auf ein gültiges Objekt.");
            }
            if (newEncryptionOptions == null)
            {
                throw new ArgumentNullException("newEncryptionOptions", "Der übergebene Parameter verweist nicht auf ein gültiges Objekt.");
            }

            // The processor is disposed even when loading or saving throws, and nothing is written
            // to the target until SaveDocument runs.
            using (PdfDocumentProcessor processor = new PdfDocumentProcessor())
            {
                // Sets the password.
                processor.PasswordRequested += (sender, e) => Processor_PasswordRequested(sender, e, oldEncryptionOptions);
                // The handler attached just above answers a password request during this load;
                // where source and target are the same path, the public overloads default
                // detachStream to true.
                processor.LoadDocument(fileSourcePath, detachStream);
                processor.PasswordRequested -= (sender, e) => Processor_PasswordRequested(sender, e, oldEncryptionOptions);
                PdfSaveOptions saveOptions = new PdfSaveOptions
                {
                    EncryptionOptions = newEncryptionOptions
                };
                // The new options become the save options, so the written file carries them
                // regardless of how the source was protected.
                processor.SaveDocument(fileTargetPath, saveOptions, detachStream);
            }
        }

        /// <summary>
        /// Dient dazu einen Benutzer das Passwort der Datei zu senden, sofern es das Dialogfensters benötigt.
        /// </summary>
        private static void Processor_PasswordRequested(object sender, PdfPasswordRequestedEventArgs e, PdfEncryptionOptions encryptionOptions)
        {
            // Only the user password is handed over; no other property of the options is read when
            // opening the file.
            e.PasswordString = encryptionOptions.UserPasswordString;
        }
    }
}
