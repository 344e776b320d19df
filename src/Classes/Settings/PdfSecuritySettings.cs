/*
 * Wraps a DevExpress PdfEncryptionOptions object so scripts can read and set PDF passwords, the
 * encryption algorithm and four permission groups. The properties keep no state of their own: each
 * one reads and writes the wrapped instance directly. The algorithm and permission properties
 * convert between script wrapper objects and DevExpress enums through an integer id. GetOption
 * chooses between a default object and one filled from a script object.
 */
using Calvalor.Scripting.SDK.Document.Enum;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Classes.Settings
{
    [SDKInterface("PdfSecuritySettings", Inline = true)]
    public class PdfSecuritySettings
    {
        /// <summary>
        /// All properties read and write this options object, so it must be non-null before any
        /// property is touched.
        /// </summary>
        internal DevExpress.Pdf.PdfEncryptionOptions instance;

        [SDKIgnore]
        public PdfSecuritySettings()
        {
            instance = new DevExpress.Pdf.PdfEncryptionOptions();
        }

        [SDKIgnore]
        internal PdfSecuritySettings(DevExpress.Pdf.PdfEncryptionOptions instance)
        {
            // Stores the given reference without copying it, so later property writes also change
            // the caller's options object; a null argument would make every property access fail.
            this.instance = instance;
        }

        [SDKIgnore]
        public PdfSecuritySettings(IScriptObject scriptObject) : this()
        {
            this.ownerPassword = scriptObject.GetStringProperty("ownerPassword", instance.OwnerPasswordString);
            this.userPassword = scriptObject.GetStringProperty("userPassword", instance.UserPasswordString);
            // Each wrapper is built from the nested script object, with the instance's current
            // enum cast to int as the fallback. Assigning it goes through the setter, which casts
            // the id back into the DevExpress enum.
            this.encryptionAlgorithm = new PdfEncryptionAlgorithm(scriptObject.GetScriptObjectProperty("encryptionAlgorithm"), (int)instance.Algorithm);
            this.printingPermissions = new PdfDocumentPrintingPermissions(scriptObject.GetScriptObjectProperty("printingPermissions"), (int)instance.PrintingPermissions);
            this.dataExtractionPermissions = new PdfDocumentDataExtractionPermissions(scriptObject.GetScriptObjectProperty("dataExtractionPermissions"), (int)instance.DataExtractionPermissions);
            this.modificationPermissions = new PdfDocumentModificationPermissions(scriptObject.GetScriptObjectProperty("modificationPermissions"), (int)instance.ModificationPermissions);
            this.interactivityPermissions = new PdfDocumentInteractivityPermissions(scriptObject.GetScriptObjectProperty("interactivityPermissions"), (int)instance.InteractivityPermissions);
        }

        [SDKPropertyType(typeof(string), true)]
        public string ownerPassword
        {
            get
            {
                return instance.OwnerPasswordString;
            }

            set
            {
                instance.OwnerPasswordString = value;
            }
        }

        [SDKPropertyType(typeof(string), true)]
        public string userPassword
        {
            get
            {
                return instance.UserPasswordString;
            }

            set
            {
                instance.UserPasswordString = value;
            }
        }

        [SDKPropertyType(typeof(PdfEncryptionAlgorithm), true)]
        public PdfEncryptionAlgorithm encryptionAlgorithm
        {
            get
            {
                // Casts the stored DevExpress enum to int and maps it back to a wrapper through
                // GetFromInt, rather than returning the object that was last assigned.
                return PdfEncryptionAlgorithm.GetFromInt((int)instance.Algorithm);
            }

            set
            {
                // The wrapper's id is cast straight to the DevExpress enum, so wrapper ids must
                // equal that enum's numeric values. A null value has no id to read.
                instance.Algorithm = (DevExpress.Pdf.PdfEncryptionAlgorithm)value.id;
            }
        }

        [SDKPropertyType(typeof(PdfDocumentPrintingPermissions), true)]
        public PdfDocumentPrintingPermissions printingPermissions
        {
            get
            {
                return PdfDocumentPrintingPermissions.GetFromInt((int)instance.PrintingPermissions);
            }

            set
            {
                // Like the algorithm setter, this relies on the id lining up with the DevExpress
                // value; the same holds for the three permission setters below.
                instance.PrintingPermissions = (DevExpress.Pdf.PdfDocumentPrintingPermissions)value.id;
            }
        }

        [SDKPropertyType(typeof(PdfDocumentDataExtractionPermissions), true)]
        public PdfDocumentDataExtractionPermissions dataExtractionPermissions
        {
            get
            {
                return PdfDocumentDataExtractionPermissions.GetFromInt((int)instance.DataExtractionPermissions);
            }

            set
            {
                instance.DataExtractionPermissions = (DevExpress.Pdf.PdfDocumentDataExtractionPermissions)value.id;
            }
        }

        [SDKPropertyType(typeof(PdfDocumentModificationPermissions), true)]
        public PdfDocumentModificationPermissions modificationPermissions
        {
            get
            {
                return PdfDocumentModificationPermissions.GetFromInt((int)instance.ModificationPermissions);
            }

            set
            {
                instance.ModificationPermissions = (DevExpress.Pdf.PdfDocumentModificationPermissions)value.id;
            }
        }

        [SDKPropertyType(typeof(PdfDocumentInteractivityPermissions), true)]
        public PdfDocumentInteractivityPermissions interactivityPermissions
        {
            get
            {
                return PdfDocumentInteractivityPermissions.GetFromInt((int)instance.InteractivityPermissions);
            }

            set
            {
                instance.InteractivityPermissions = (DevExpress.Pdf.PdfDocumentInteractivityPermissions)value.id;
            }
        }

        /// <summary>
        /// A null script object gives the defaults from the parameterless constructor. Otherwise,
        /// any key the script omits falls back to those same defaults.
        /// </summary>
        internal static PdfSecuritySettings GetOption(IScriptObject? scriptObject)
        {
            if (scriptObject == null)
            {
                return new PdfSecuritySettings();
            } else
            {
                return new PdfSecuritySettings(scriptObject);
            }
        }
    }
}
