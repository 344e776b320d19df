/*
 * Describes the three levels of permission for interactive use of a PDF, ids 0 to 2, as shared
 * PdfDocumentInteractivityPermissions instances. GetFromInt resolves an id, and the second
 * constructor builds from a script object.
 */
using System;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum {
    
    [SDKEnumClass]
    public class PdfDocumentInteractivityPermissions : EnumIntBase {
        public static PdfDocumentInteractivityPermissions notAllowed { get; } = new PdfDocumentInteractivityPermissions(0, "NotAllowed");
        public static PdfDocumentInteractivityPermissions formFillingAndSigning { get; } = new PdfDocumentInteractivityPermissions(1, "FormFillingAndSigning");
        public static PdfDocumentInteractivityPermissions allowed { get; } = new PdfDocumentInteractivityPermissions(2, "Allowed");
        
        /// <summary>
        /// Ids 0, 1 and 2 map to notAllowed, formFillingAndSigning and allowed; any other id,
        /// negative ones included, throws ArgumentOutOfRangeException.
        /// </summary>
        [SDKIgnore]
        internal static PdfDocumentInteractivityPermissions GetFromInt(int id) {
            switch (id) {
                case 0: return notAllowed;
                case 1: return formFillingAndSigning;
                case 2: return allowed;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        [SDKIgnore]
        public PdfDocumentInteractivityPermissions(int id, string name) : base(id, name) { }
        /// <summary>
        /// The script's id is used as given and is not checked against 0 to 2; only the default id
        /// goes through GetFromInt, to supply the fallback name.
        /// </summary>
        [SDKIgnore]
        public PdfDocumentInteractivityPermissions(IScriptObject scriptObject, int defaultValueId) : 
            this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name)) { }
    }
}
