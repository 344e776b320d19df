/*
 * Describes the three levels of permission to extract content from a PDF, ids 0 to 2, as shared
 * instances over EnumIntBase. Lookup by id and construction from a script object follow the same
 * pattern as the other enum classes.
 */
using System;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum {
    
    [SDKEnumClass]
    public class PdfDocumentDataExtractionPermissions : EnumIntBase {
        public static PdfDocumentDataExtractionPermissions notAllowed { get; } = new PdfDocumentDataExtractionPermissions(0, "NotAllowed");
        public static PdfDocumentDataExtractionPermissions accessibility { get; } = new PdfDocumentDataExtractionPermissions(1, "Accessibility");
        public static PdfDocumentDataExtractionPermissions allowed { get; } = new PdfDocumentDataExtractionPermissions(2, "Allowed");
        
        /// <summary>
        /// Returns notAllowed, accessibility or allowed for ids 0, 1 or 2; any other id throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [SDKIgnore]
        internal static PdfDocumentDataExtractionPermissions GetFromInt(int id) {
            switch (id) {
                case 0: return notAllowed;
                case 1: return accessibility;
                case 2: return allowed;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        [SDKIgnore]
        public PdfDocumentDataExtractionPermissions(int id, string name) : base(id, name) { }
        /// <summary>
        /// A default id outside 0 to 2 throws while the arguments are evaluated, before the base
        /// constructor runs.
        /// </summary>
        [SDKIgnore]
        public PdfDocumentDataExtractionPermissions(IScriptObject scriptObject, int defaultValueId) : 
            this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name)) { }
    }
}
