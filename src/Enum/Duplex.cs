/*
 * Defines the printer duplex choices as shared Duplex instances over EnumIntBase. GetFromInt
 * resolves them from an id, and the second constructor rebuilds one from a script object's "id"
 * and "name".
 */
using System;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum {
    
    [SDKEnumClass]
    public class Duplex : EnumIntBase {
        /// <summary>
        /// Ids are -1, 1, 2 and 3 with no 0, so GetFromInt(0) throws ArgumentOutOfRangeException. A
        /// script-object default id of 0 makes the constructor throw even when the object has its
        /// own id.
        /// </summary>
        public static Duplex @default { get; } = new Duplex(-1, "Default");
        public static Duplex simplex { get; } = new Duplex(1, "Simplex");
        public static Duplex vertical { get; } = new Duplex(2, "Vertical");
        public static Duplex horizontal { get; } = new Duplex(3, "Horizontal");

        [SDKIgnore]
        internal static Duplex GetFromInt(int id) {
            switch (id) {
                case -1: return @default;
                case 1: return simplex;
                case 2: return vertical;
                case 3: return horizontal;
                default: throw new ArgumentOutOfRangeException();
            }
        }
        
        [SDKIgnore]
        public Duplex(int id, string name) : base(id, name) { }
        [SDKIgnore]
        public Duplex(IScriptObject scriptObject, int defaultValueId) : 
            this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name)) { }
    }
    
}
