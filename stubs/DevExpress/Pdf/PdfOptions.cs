// Stand-in for the DevExpress PDF enums, options and event arguments. Enum numbers are the ids of
// the plug-in's wrapper classes in src/Enum.
using PdfSharp.Pdf.Security;
using SharpDocument = PdfSharp.Pdf.PdfDocument;

namespace DevExpress.Pdf
{
    public enum PdfEncryptionAlgorithm { ARC4, AES128, AES256 }

    public enum PdfDocumentPrintingPermissions { NotAllowed, LowQuality, Allowed }

    public enum PdfDocumentDataExtractionPermissions { NotAllowed, Accessibility, Allowed }

    public enum PdfDocumentModificationPermissions { NotAllowed, DocumentAssembling, Allowed }

    public enum PdfDocumentInteractivityPermissions { NotAllowed, FormFillingAndSigning, Allowed }

    public enum PdfAssociatedFileRelationship { Source, Data, Alternative, Supplement, EncryptedPayload, Unspecified }

    public enum PdfZugferdVersion { Version1_0, Version2_0_1, Version2_1, Version2_3_2 }

    public enum PdfZugferdConformanceLevel { None, Minimum, Basic, Comfort, Extended, BasicWL, EN16931, XRechnung }

    public enum PdfPrintPageOrientation { Auto, Portrait, Landscape }

    public enum PdfPrintScaleMode { Fit, ActualSize, CustomScale }

    public class PdfPasswordRequestedEventArgs : System.EventArgs
    {
        public string PasswordString { get; set; }
    }

    public class PdfSaveOptions
    {
        public PdfEncryptionOptions EncryptionOptions { get; set; }
    }

    /// <summary>
    /// Without a password the document is saved unencrypted.
    /// </summary>
    public class PdfEncryptionOptions
    {
        public string OwnerPasswordString { get; set; }

        public string UserPasswordString { get; set; }

        public PdfEncryptionAlgorithm Algorithm { get; set; }

        public PdfDocumentPrintingPermissions PrintingPermissions { get; set; } = PdfDocumentPrintingPermissions.Allowed;

        public PdfDocumentDataExtractionPermissions DataExtractionPermissions { get; set; } = PdfDocumentDataExtractionPermissions.Allowed;

        public PdfDocumentModificationPermissions ModificationPermissions { get; set; } = PdfDocumentModificationPermissions.Allowed;

        public PdfDocumentInteractivityPermissions InteractivityPermissions { get; set; } = PdfDocumentInteractivityPermissions.Allowed;

        internal void ApplyTo(SharpDocument document)
        {
            if (string.IsNullOrEmpty(UserPasswordString) && string.IsNullOrEmpty(OwnerPasswordString))
            {
                document.SecurityHandler.SetEncryptionToNoneAndResetPasswords();
                return;
            }
            PdfSecuritySettings security = document.SecuritySettings;
            security.UserPassword = UserPasswordString ?? "";
            security.OwnerPassword = OwnerPasswordString ?? "";
            // The metadata stream stays unencrypted, so that the processor can write the document's
            // own metadata over PDFsharp's.
            switch (Algorithm)
            {
                case PdfEncryptionAlgorithm.ARC4: document.SecurityHandler.SetEncryptionToV4UsingRC4(false); break;
                case PdfEncryptionAlgorithm.AES128: document.SecurityHandler.SetEncryptionToV4UsingAES(false); break;
                default: document.SecurityHandler.SetEncryptionToV5(false); break;
            }
            security.PermitPrint = PrintingPermissions != PdfDocumentPrintingPermissions.NotAllowed;
            security.PermitFullQualityPrint = PrintingPermissions == PdfDocumentPrintingPermissions.Allowed;
            // PDFsharp has no switch for extraction for accessibility: it stays allowed.
            security.PermitExtractContent = DataExtractionPermissions == PdfDocumentDataExtractionPermissions.Allowed;
            security.PermitModifyDocument = ModificationPermissions == PdfDocumentModificationPermissions.Allowed;
            security.PermitAssembleDocument = ModificationPermissions != PdfDocumentModificationPermissions.NotAllowed;
            security.PermitAnnotations = InteractivityPermissions == PdfDocumentInteractivityPermissions.Allowed;
            security.PermitFormsFill = InteractivityPermissions != PdfDocumentInteractivityPermissions.NotAllowed;
        }
    }
}
