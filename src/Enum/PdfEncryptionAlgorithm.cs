/*
 * Lists the PDF encryption algorithms, ids 0 to 2, as shared PdfEncryptionAlgorithm instances over
 * EnumIntBase. GetFromInt resolves a stored id, and the second constructor rebuilds a value from a
 * script object.
 */
using System;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum {
    
    [SDKEnumClass]
    public class PdfEncryptionAlgorithm : EnumIntBase {
        public static PdfEncryptionAlgorithm arc4 { get; } = new PdfEncryptionAlgorithm(0, "ARC4");
        public static PdfEncryptionAlgorithm aes128 { get; } = new PdfEncryptionAlgorithm(1, "AES128");
        public static PdfEncryptionAlgorithm aes256 { get; } = new PdfEncryptionAlgorithm(2, "AES256");
        
        /// <summary>
        /// Ids 0, 1 and 2 return arc4, aes128 and aes256; any other id throws
        /// ArgumentOutOfRangeException rather than choosing an algorithm.
        /// </summary>
        [SDKIgnore]
        internal static PdfEncryptionAlgorithm GetFromInt(int id) {
            switch (id) {
                case 0: return arc4;
                case 1: return aes128;
                case 2: return aes256;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        [SDKIgnore]
        public PdfEncryptionAlgorithm(int id, string name) : base(id, name) { }
        /// <summary>
        /// A default id of 1 and an object with only id 2 give id 2 named AES128, since the name
        /// fallback follows the default id.
        /// </summary>
        [SDKIgnore]
        public PdfEncryptionAlgorithm(IScriptObject scriptObject, int defaultValueId) : 
            this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name)) { }
    }
}
