/*
 * Lists the page orientations for printing a PDF, ids 0 to 2, as shared PdfPrintPageOrientation
 * instances. Ids resolve through GetFromInt, and script objects supply id and name through the
 * second constructor.
 */
using System;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum {
    
    [SDKEnumClass]
    public class PdfPrintPageOrientation : EnumIntBase {
        public static PdfPrintPageOrientation auto { get; } = new PdfPrintPageOrientation(0, "Auto");
        public static PdfPrintPageOrientation portrait { get; } = new PdfPrintPageOrientation(1, "Portrait");
        public static PdfPrintPageOrientation landscape { get; } = new PdfPrintPageOrientation(2, "Landscape");
        
        /// <summary>
        /// Ids 0, 1 and 2 return auto, portrait and landscape; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [SDKIgnore]
        internal static PdfPrintPageOrientation GetFromInt(int id) {
            switch (id) {
                case 0: return auto;
                case 1: return portrait;
                case 2: return landscape;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        [SDKIgnore]
        public PdfPrintPageOrientation(int id, string name) : base(id, name) { }
        /// <summary>
        /// Reads "id" first, then "name"; the default name comes from GetFromInt(defaultValueId),
        /// so a default id outside 0 to 2 throws.
        /// </summary>
        [SDKIgnore]
        public PdfPrintPageOrientation(IScriptObject scriptObject, int defaultValueId) : 
            this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name)) { }
    }
}
