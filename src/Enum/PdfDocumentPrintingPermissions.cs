/*
 * Describes the three levels of permission to print a PDF, ids 0 to 2, as shared
 * PdfDocumentPrintingPermissions instances. GetFromInt maps ids back to them, and a script object
 * can supply id and name.
 */
using System;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum {
    
    [SDKEnumClass]
    public class PdfDocumentPrintingPermissions : EnumIntBase {
        public static PdfDocumentPrintingPermissions notAllowed { get; } = new PdfDocumentPrintingPermissions(0, "NotAllowed");
        public static PdfDocumentPrintingPermissions lowQuality { get; } = new PdfDocumentPrintingPermissions(1, "LowQuality");
        public static PdfDocumentPrintingPermissions allowed { get; } = new PdfDocumentPrintingPermissions(2, "Allowed");
        
        /// <summary>
        /// Ids 0, 1 and 2 give notAllowed, lowQuality and allowed; anything else throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [SDKIgnore]
        internal static PdfDocumentPrintingPermissions GetFromInt(int id) {
            switch (id) {
                case 0: return notAllowed;
                case 1: return lowQuality;
                case 2: return allowed;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        [SDKIgnore]
        public PdfDocumentPrintingPermissions(int id, string name) : base(id, name) { }
        /// <summary>
        /// The fallback name comes from GetFromInt(defaultValueId), so the default id must be 0, 1
        /// or 2 or the constructor throws.
        /// </summary>
        [SDKIgnore]
        public PdfDocumentPrintingPermissions(IScriptObject scriptObject, int defaultValueId) : 
            this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name)) { }
    }
}
