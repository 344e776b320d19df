using Calvalor.Scripting.SDK.Document.Enum;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Classes.Settings
{
    /// <summary>
    /// Plain settings holder with no backing library object; values are only what the script gave
    /// or the fallbacks below.
    /// </summary>
    [SDKInterface("ZugferdSettings", Inline = true)]
    public class ZugferdSettings
    {
        /// <summary>
        /// With this constructor, xmlPath stays null; version and conformanceLevel get the same
        /// defaults as in the script constructor.
        /// </summary>
        [SDKIgnore]
        public ZugferdSettings()
        {
            this.version = PdfZugferdVersion.GetHighestId();
            this.conformanceLevel = PdfZugferdConformanceLevel.GetHighestId();
        }

        [SDKIgnore]
        public ZugferdSettings(IScriptObject scriptObject) : this()
        {
            // A missing xmlPath becomes an empty string rather than null.
            this.xmlPath = scriptObject.GetStringProperty("xmlPath", string.Empty);
            // When the script gives no version or conformance level, the highest known id is used,
            // so newly added values change the default.
            this.version = new PdfZugferdVersion(scriptObject.GetScriptObjectProperty("version"), PdfZugferdVersion.GetHighestId().id);
            this.conformanceLevel = new PdfZugferdConformanceLevel(scriptObject.GetScriptObjectProperty("conformanceLevel"), PdfZugferdConformanceLevel.GetHighestId().id);
        }

        [SDKPropertyType(typeof(string), false)]
        public string xmlPath { get; set; }

        [SDKPropertyType(typeof(PdfZugferdVersion), true)]
        public PdfZugferdVersion version { get; set; }

        [SDKPropertyType(typeof(PdfZugferdConformanceLevel), false)]
        public PdfZugferdConformanceLevel conformanceLevel { get; set; }

        /// <summary>
        /// A null script object returns the bare constructor, so consumers must cope with a null
        /// xmlPath in that case.
        /// </summary>
        internal static ZugferdSettings GetOption(IScriptObject? scriptObject)
        {
            if (scriptObject == null)
            {
                return new ZugferdSettings();
            }
            else
            {
                return new ZugferdSettings(scriptObject);
            }
        }
    }
}
