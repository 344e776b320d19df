/*
 * Lists how PDF pages are scaled for printing, ids 0 to 2, as shared PdfPrintScaleMode instances.
 * GetFromInt and the script-object constructor convert ids and script values into these instances.
 */
using System;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum {
    
    [SDKEnumClass]
    public class PdfPrintScaleMode : EnumIntBase {
        public static PdfPrintScaleMode fit { get; } = new PdfPrintScaleMode(0, "Fit");
        public static PdfPrintScaleMode actualSize { get; } = new PdfPrintScaleMode(1, "ActualSize");
        public static PdfPrintScaleMode customScale { get; } = new PdfPrintScaleMode(2, "CustomScale");
        
        /// <summary>
        /// Ids 0, 1 and 2 give fit, actualSize and customScale; any other id throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [SDKIgnore]
        internal static PdfPrintScaleMode GetFromInt(int id) {
            switch (id) {
                case 0: return fit;
                case 1: return actualSize;
                case 2: return customScale;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        [SDKIgnore]
        public PdfPrintScaleMode(int id, string name) : base(id, name) { }
        /// <summary>
        /// The object built here is new, not one of the three shared instances, and keeps whatever
        /// id the script object supplies.
        /// </summary>
        [SDKIgnore]
        public PdfPrintScaleMode(IScriptObject scriptObject, int defaultValueId) : 
            this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name)) { }
    }
}
