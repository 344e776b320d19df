/*
 * Gives scripts a fixed set of six spreadsheet formats, each a single static instance with an id
 * and a name. GetFromInt maps an id back to that instance, and the script-object constructor uses
 * it to find the fallback name.
 */
using System;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum {
    
    /// <summary>
    /// Tabellen-Dateiformate für Skripte. Die Ids entsprechen denen von
    /// DevExpress.Spreadsheet.DocumentFormat.
    /// </summary>
    [SDKEnumClass]
    public class DocumentFormatExcel : EnumIntBase {
        public static DocumentFormatExcel undefined { get; } = new DocumentFormatExcel(0, "Undefined");
        public static DocumentFormatExcel xlsx { get; } = new DocumentFormatExcel(1, "Xlsx");
        public static DocumentFormatExcel xlsm { get; } = new DocumentFormatExcel(2, "Xlsm");
        public static DocumentFormatExcel xls { get; } = new DocumentFormatExcel(3, "Xls");
        public static DocumentFormatExcel csv { get; } = new DocumentFormatExcel(4, "Csv");
        public static DocumentFormatExcel text { get; } = new DocumentFormatExcel(5, "Text");

        /// <summary>
        /// Ids outside 0 to 5 throw ArgumentOutOfRangeException.
        /// </summary>
        internal static DocumentFormatExcel GetFromInt(int id) {
            // The same static instances come back on every call, so GetFromInt(3) is the very
            // object xls and can be compared by reference.
            switch (id) {
                case 0: return undefined;
                case 1: return xlsx;
                case 2: return xlsm;
                case 3: return xls;
                case 4: return csv;
                case 5: return text;
                default: throw new ArgumentOutOfRangeException();
            }
        }
        
        /// <summary>
        /// Both constructors make new objects that are not the static ones. In the script-object
        /// constructor, GetFromInt runs even when the script gives a name, so a default id outside
        /// 0 to 5 always throws. The fallback name comes from the default id, not the given one:
        /// with default 1 and a script object holding only id 4, the result is id 4 named "Xlsx".
        /// </summary>
        [SDKIgnore]
        public DocumentFormatExcel(int id, string name) : base(id, name) { }
        /// <summary>
        /// A missing "id" or "name" falls back to defaultValueId and that option's name.
        /// </summary>
        [SDKIgnore]
        public DocumentFormatExcel(IScriptObject scriptObject, int defaultValueId) : 
            this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name)) { }
    }
}
