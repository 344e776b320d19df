/*
 * Defines the Word document formats as a fixed set of shared DocumentFormatWord instances, each
 * pairing an integer id from 0 to 20 with a display name through EnumIntBase. GetFromInt turns a
 * stored id back into its shared instance. The script-object constructor builds a new instance
 * from an object's "id" and "name" properties, passing the default id and that id's registered
 * name as fallbacks.
 */
using System;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum {
    
    [SDKEnumClass]
    public class DocumentFormatWord : EnumIntBase {
        /// <summary>
        /// Ids run without gaps from 0 here to 20 at last, and GetFromInt holds one case per id, so
        /// a new format needs both a property and a matching case or its id throws on lookup.
        /// </summary>
        public static DocumentFormatWord undefined { get; } = new DocumentFormatWord(0, "Undefined");
        public static DocumentFormatWord plainText { get; } = new DocumentFormatWord(1, "PlainText");
        public static DocumentFormatWord rtf { get; } = new DocumentFormatWord(2, "Rtf");
        public static DocumentFormatWord html { get; } = new DocumentFormatWord(3, "Html");
        public static DocumentFormatWord openXml { get; } = new DocumentFormatWord(4, "OpenXml");
        public static DocumentFormatWord mht { get; } = new DocumentFormatWord(5, "Mht");
        public static DocumentFormatWord wordML { get; } = new DocumentFormatWord(6, "WordML");
        public static DocumentFormatWord openDocument { get; } = new DocumentFormatWord(7, "OpenDocument");
        /// <summary>
        /// Members marked Obsolete (this one, pdf and last) keep their ids and are still returned
        /// by GetFromInt, so ids 8, 11 and 20 still resolve.
        /// </summary>
        [System.Obsolete] public static DocumentFormatWord xaml { get; } = new DocumentFormatWord(8, "Xaml");
        public static DocumentFormatWord ePub { get; } = new DocumentFormatWord(9, "ePub");
        public static DocumentFormatWord doc { get; } = new DocumentFormatWord(10, "Doc");
        [System.Obsolete] public static DocumentFormatWord pdf { get; } = new DocumentFormatWord(11, "Pdf");
        public static DocumentFormatWord docm { get; } = new DocumentFormatWord(12, "Docm");
        public static DocumentFormatWord dotx { get; } = new DocumentFormatWord(13, "Dotx");
        public static DocumentFormatWord dotm { get; } = new DocumentFormatWord(14, "Dotm");
        public static DocumentFormatWord dot { get; } = new DocumentFormatWord(15, "Dot");
        public static DocumentFormatWord flatOpc { get; } = new DocumentFormatWord(16, "FlatOpc");
        public static DocumentFormatWord flatOpcTemplate { get; } = new DocumentFormatWord(17, "FlatOpcTemplate");
        public static DocumentFormatWord flatOpcMacroEnabled { get; } = new DocumentFormatWord(18, "FlatOpcMacroEnabled");
        public static DocumentFormatWord flatOpcMacroEnabledTemplate { get; } = new DocumentFormatWord(19, "FlatOpcMacroEnabledTemplate");
        [System.Obsolete] public static DocumentFormatWord last { get; } = new DocumentFormatWord(20, "Last");

        /// <summary>
        /// Returns the shared instance, so id 3 always yields the same html object; any id outside
        /// 0 to 20, such as -1 or 21, throws ArgumentOutOfRangeException.
        /// </summary>
        internal static DocumentFormatWord GetFromInt(int id) {
            switch (id) {
                case 0: return undefined;
                case 1: return plainText;
                case 2: return rtf;
                case 3: return html;
                case 4: return openXml;
                case 5: return mht;
                case 6: return wordML;
                case 7: return openDocument;
                case 8: return xaml;
                case 9: return ePub;
                case 10: return doc;
                case 11: return pdf;
                case 12: return docm;
                case 13: return dotx;
                case 14: return dotm;
                case 15: return dot;
                case 16: return flatOpc;
                case 17: return flatOpcTemplate;
                case 18: return flatOpcMacroEnabled;
                case 19: return flatOpcMacroEnabledTemplate;
                case 20: return last;
                default: throw new ArgumentOutOfRangeException();
            }
        }
        
        [SDKIgnore]
        public DocumentFormatWord(int id, string name) : base(id, name) { }
        /// <summary>
        /// GetFromInt(defaultValueId) runs while the arguments are evaluated, so a default id
        /// outside 0 to 20 throws even if the script object carries its own id and name. Given
        /// default 0 and an object holding only id 4, the new instance has id 4 and the name
        /// Undefined.
        /// </summary>
        [SDKIgnore]
        public DocumentFormatWord (IScriptObject scriptObject, int defaultValueId) : 
            this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name)) { }
    }
}
