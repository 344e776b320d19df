/*
 * Describes the three levels of permission to modify a PDF, ids 0 to 2, as shared instances built
 * on EnumIntBase. Lookup by id and construction from a script object's "id" and "name" are
 * provided.
 */
using System;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum {
    
    [SDKEnumClass]
    public class PdfDocumentModificationPermissions : EnumIntBase {
        public static PdfDocumentModificationPermissions notAllowed { get; } = new PdfDocumentModificationPermissions(0, "NotAllowed");
        public static PdfDocumentModificationPermissions documentAssembling { get; } = new PdfDocumentModificationPermissions(1, "DocumentAssembling");
        public static PdfDocumentModificationPermissions allowed { get; } = new PdfDocumentModificationPermissions(2, "Allowed");
        
        /// <summary>
        /// Returns the shared instance for 0, 1 or 2 (notAllowed, documentAssembling, allowed) and
        /// throws ArgumentOutOfRangeException for any other id.
        /// </summary>
        [SDKIgnore]
        internal static PdfDocumentModificationPermissions GetFromInt(int id) {
            switch (id) {
                case 0: return notAllowed;
                case 1: return documentAssembling;
                case 2: return allowed;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        [SDKIgnore]
        public PdfDocumentModificationPermissions(int id, string name) : base(id, name) { }
        /// <summary>
        /// With default 2 and a script object lacking both properties, the fallbacks give id 2
        /// named Allowed, as a new object rather than the shared one.
        /// </summary>
        [SDKIgnore]
        public PdfDocumentModificationPermissions(IScriptObject scriptObject, int defaultValueId) : 
            this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name)) { }
    }
}
