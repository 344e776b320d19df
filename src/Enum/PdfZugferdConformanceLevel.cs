/*
 * Lists the ZUGFeRD conformance levels, ids 0 to 7, as shared instances over EnumIntBase.
 * GetFromInt maps an id to its level, and GetHighestId finds by reflection the level with the
 * largest id. The script-object constructor reads "id" and "name", falling back to the default id
 * and its name.
 */
using System;
using System.Linq;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum {
    
    [SDKEnumClass]
    public class PdfZugferdConformanceLevel : EnumIntBase {
        public static PdfZugferdConformanceLevel none { get; } = new PdfZugferdConformanceLevel(0, "none");
        public static PdfZugferdConformanceLevel minimum { get; } = new PdfZugferdConformanceLevel(1, "Minimum");
        public static PdfZugferdConformanceLevel basic { get; } = new PdfZugferdConformanceLevel(2, "Basic");
        public static PdfZugferdConformanceLevel comfort { get; } = new PdfZugferdConformanceLevel(3, "Comfort");
        public static PdfZugferdConformanceLevel extended { get; } = new PdfZugferdConformanceLevel(4, "Extended");
        public static PdfZugferdConformanceLevel basicWL { get; } = new PdfZugferdConformanceLevel(5, "BasicWL");
        public static PdfZugferdConformanceLevel en16931 { get; } = new PdfZugferdConformanceLevel(6, "EN16931");
        public static PdfZugferdConformanceLevel xrechnung { get; } = new PdfZugferdConformanceLevel(7, "XRechnung");
        
        /// <summary>
        /// Ids 0 to 7 map to none through xrechnung; any other id throws
        /// ArgumentOutOfRangeException. A new level needs a case here, but GetHighestId picks it up
        /// on its own.
        /// </summary>
        [SDKIgnore]
        internal static PdfZugferdConformanceLevel GetFromInt(int id) {
            switch (id) {
                case 0: return none;
                case 1: return minimum;
                case 2: return basic;
                case 3: return comfort;
                case 4: return extended;
                case 5: return basicWL;
                case 6: return en16931;
                case 7: return xrechnung;
                default: throw new ArgumentOutOfRangeException();
            }
        }
        
        /// <summary>
        /// Despite its name, returns the level instance rather than an int: with the eight levels
        /// above, that is xrechnung with id 7.
        /// </summary>
        [SDKIgnore]
        internal static PdfZugferdConformanceLevel GetHighestId() {
            // Collects every public static property whose type is this class and reads each value
            // with GetValue(null), so the reflection runs again on every call.
            var values = typeof(PdfZugferdConformanceLevel).GetProperties(
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public
            )
            .Where(p => p.PropertyType == typeof(PdfZugferdConformanceLevel))
            .Select(p => (PdfZugferdConformanceLevel)p.GetValue(null));
            
            // Sorts by id, largest first, and takes the first; the eight properties above mean the
            // sequence is never empty, so First does not throw.
            return values.OrderByDescending(v => v.id).First();
        }

        [SDKIgnore]
        public PdfZugferdConformanceLevel(int id, string name) : base(id, name) { }
        /// <summary>
        /// A default id outside 0 to 7 throws while the arguments are evaluated, even if the script
        /// object has its own id and name.
        /// </summary>
        [SDKIgnore]
        public PdfZugferdConformanceLevel(IScriptObject scriptObject, int defaultValueId) : 
            this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name)) { }
    }
}
