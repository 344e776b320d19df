/*
 * Lists how a file attached to a PDF relates to the document as shared PdfAttachmentRelationship
 * instances with ids 0 to 5. GetFromInt maps an id back to its instance, and the script-object
 * constructor reads "id" and "name" with a default id as fallback.
 */
using System;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum {
    
    [SDKEnumClass]
    public class PdfAttachmentRelationship : EnumIntBase {
        public static PdfAttachmentRelationship source { get; } = new PdfAttachmentRelationship(0, "Source");
        public static PdfAttachmentRelationship data { get; } = new PdfAttachmentRelationship(1, "Data");
        public static PdfAttachmentRelationship alternative { get; } = new PdfAttachmentRelationship(2, "Alternative");
        public static PdfAttachmentRelationship supplement { get; } = new PdfAttachmentRelationship(3, "Supplement");
        public static PdfAttachmentRelationship encryptedPayload { get; } = new PdfAttachmentRelationship(4, "EncryptedPayload");
        public static PdfAttachmentRelationship unspecified { get; } = new PdfAttachmentRelationship(5, "Unspecified");

        /// <summary>
        /// Only ids 0 through 5 are accepted; each returns the one shared instance created above,
        /// and anything else, such as 6, throws ArgumentOutOfRangeException.
        /// </summary>
        [SDKIgnore]
        internal static PdfAttachmentRelationship GetFromInt(int id) {
            switch (id) {
                case 0: return source;
                case 1: return data;
                case 2: return alternative;
                case 3: return supplement;
                case 4: return encryptedPayload;
                case 5: return unspecified;
                default: throw new ArgumentOutOfRangeException();
            }
        }
        
        /// <summary>
        /// Builds a new object rather than reusing a shared one, so an instance made here, or from
        /// a script object, is a separate object from source, data and the rest.
        /// </summary>
        [SDKIgnore]
        public PdfAttachmentRelationship(int id, string name) : base(id, name) { }
        /// <summary>
        /// The fallback name is always taken from the default id's entry, so a default of 5 with a
        /// script id of 1 and no name gives id 1 named Unspecified.
        /// </summary>
        [SDKIgnore]
        public PdfAttachmentRelationship(IScriptObject scriptObject, int defaultValueId) : 
            this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name)) { }
    }
}
