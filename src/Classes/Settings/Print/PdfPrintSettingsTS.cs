/*
 * Exposes a PDFPrintSettings object to scripts, with each property passing straight through to the
 * wrapped instance, which holds all the state. Page orientation and scale mode cross the boundary
 * as wrapper objects whose id is cast to and from DevExpress print enums. GetOption returns
 * defaults for a null script object, and otherwise settings read key by key from it.
 */
using Calvalor.Printing.Settings;
using Calvalor.Scripting.SDK.Document.Enum;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Classes.Settings.Print
{
    [SDKInterface("PdfPrintSettings", Inline = true)]
    public class PdfPrintSettingsTS
    {
        /// <summary>
        /// This is the only state; each property forwards to it, so it must be set before any
        /// property is used.
        /// </summary>
        internal PDFPrintSettings instance;

        [SDKIgnore]
        public PdfPrintSettingsTS()
        {
            instance = new PDFPrintSettings();
        }

        [SDKIgnore]
        internal PdfPrintSettingsTS(PDFPrintSettings instance)
        {
            // Keeps the caller's settings object by reference, so writes through this wrapper
            // change that same object.
            this.instance = instance;
        }

        [SDKIgnore]
        public PdfPrintSettingsTS(IScriptObject scriptObject) : this()
        {
            this.detachStreamAfterLoadComplete = scriptObject.GetProperty<bool>("detachStreamAfterLoadComplete", instance.DetachStreamAfterLoadComplete);
            this.ignorePDFSecuritySettings = scriptObject.GetProperty<bool>("ignorePDFSecuritySettings", instance.IgnorePDFSecuritySettings);
            // The current DevExpress enum value, cast to int, is passed as the fallback id for the
            // wrapper. The setter then casts the chosen id back into the enum.
            this.pageOrientation = new PdfPrintPageOrientation(scriptObject.GetScriptObjectProperty("pageOrientation"), (int)instance.PageOrientation);
            this.scaleMode = new PdfPrintScaleMode(scriptObject.GetScriptObjectProperty("scaleMode"), (int)instance.ScaleMode);
            this.scale = scriptObject.GetProperty<float>("scale", instance.Scale);
            this.password = scriptObject.GetStringProperty("password", instance.Password);
        }

        [SDKPropertyType(typeof(bool), true)]
        public bool detachStreamAfterLoadComplete
        {
            get
            {
                return instance.DetachStreamAfterLoadComplete;
            }

            set
            {
                instance.DetachStreamAfterLoadComplete = value;
            }
        }

        [SDKPropertyType(typeof(bool), true)]
        public bool ignorePDFSecuritySettings
        {
            get
            {
                return instance.IgnorePDFSecuritySettings;
            }

            set
            {
                instance.IgnorePDFSecuritySettings = value;
            }
        }

        [SDKPropertyType(typeof(PdfPrintPageOrientation), true)]
        public PdfPrintPageOrientation pageOrientation
        {
            get
            {
                return PdfPrintPageOrientation.GetFromInt((int)instance.PageOrientation);
            }

            set
            {
                // The id is cast directly, so it must equal a DevExpress PdfPrintPageOrientation
                // value. A null wrapper cannot supply one.
                instance.PageOrientation = (DevExpress.Pdf.PdfPrintPageOrientation)value.id;
            }
        }

        [SDKPropertyType(typeof(PdfPrintScaleMode), true)]
        public PdfPrintScaleMode scaleMode
        {
            get
            {
                return PdfPrintScaleMode.GetFromInt((int)instance.ScaleMode);
            }

            set
            {
                instance.ScaleMode = (DevExpress.Pdf.PdfPrintScaleMode)value.id;
            }
        }

        [SDKPropertyType(typeof(float), true)]
        public float scale
        {
            get
            {
                return instance.Scale;
            }

            set
            {
                // The value goes through unchanged; any range check is left to PDFPrintSettings.
                instance.Scale = value;
            }
        }

        [SDKPropertyType(typeof(string), true)]
        public string password
        {
            get
            {
                return instance.Password;
            }

            set
            {
                instance.Password = value;
            }
        }

        /// <summary>
        /// A null argument yields the plain defaults. Otherwise each setting is read from the
        /// script object, with those defaults as fallbacks.
        /// </summary>
        internal static PdfPrintSettingsTS GetOption(IScriptObject? scriptObject)
        {
            if (scriptObject == null)
            {
                return new PdfPrintSettingsTS();
            }
            else
            {
                return new PdfPrintSettingsTS(scriptObject);
            }
        }
    }
}
