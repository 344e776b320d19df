using System;
using System.Linq;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum
{
    /// <summary>
    /// Script-facing enumeration of ZUGFeRD versions. Each instance carries an integer id from 0 to
    /// 3 and a name.
    /// </summary>
    [SDKEnumClass]
    public class PdfZugferdVersion : EnumIntBase
    {
        /// <summary>
        /// Contructor
        /// </summary>
        [SDKIgnore]
        public PdfZugferdVersion(int id, string name) : base(id, name)
        {
        }

        /// <summary>
        /// Contructor, which can be used to create an object from an script object.
        /// </summary>
        /// <param name="scriptObject">The script object from the script.</param>
        /// <param name="defaultValueId">The id to use as default if no id or name is set.</param>
        /// <exception cref="ArgumentException"></exception>
        [SDKIgnore]
        public PdfZugferdVersion(IScriptObject scriptObject, int defaultValueId) : this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name))
        {
        }

        /// <summary>
        /// Specifies the PDF Invoice format and version that complies with the standard of the Electronic Invoice Forum - ZUGFeRD v1.0. 
        /// </summary>
        public static PdfZugferdVersion version1_0 { get; } = new PdfZugferdVersion(0, "Version1_0");

        /// <summary>
        /// Specifies the PDF Invoice format and version that complies with the standard of the e-Invoice (Factur-X) v2.1 common standard of the FNFE-MPE - ZUGFeRD v2.0.1. 
        /// </summary>
        public static PdfZugferdVersion version2_0_1 { get; } = new PdfZugferdVersion(1, "Version2_0_1");

        /// <summary>
        /// Specifies the PDF Invoice format and version that complies with the standard of the e-Invoice (Factur-X) v2.2 common standard of the FNFE-MPE - ZUGFeRD v2.1. 
        /// </summary>
        public static PdfZugferdVersion version2_1 { get; } = new PdfZugferdVersion(2, "Version2_1");

        /// <summary>
        /// Specifies the PDF Invoice format and version that complies with the standard of the Forum National pour la Facture Électronique et les Marchés Publics v2.3 common standard - ZUGFeRD v2.3_2..
        /// </summary>
        public static PdfZugferdVersion version2_3_2 { get; } = new PdfZugferdVersion(3, "Version2_3_2");

        /// <summary>
        /// Gets the instance from the int value.
        /// </summary>
        [SDKIgnore]
        internal static PdfZugferdVersion GetFromInt(int id)
        {
            // Only ids 0 to 3 are valid; any other id throws. The script-object constructor calls
            // this for its default name before it reads the script, so an out-of-range
            // defaultValueId throws even when the script sets both id and name.
            return id switch
            {
                0 => version1_0,
                1 => version2_0_1,
                2 => version2_1,
                3 => version2_3_2,
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        /// <summary>
        /// Gets the instance with the highest id.
        /// </summary>
        [SDKIgnore]
        internal static PdfZugferdVersion GetHighestId()
        {
            // Reflection collects every public static property of this type. A new version
            // property therefore becomes a candidate without changing this method.
            var properties = typeof(PdfZugferdVersion).GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Where(p => p.PropertyType == typeof(PdfZugferdVersion)).Select(p => (PdfZugferdVersion)p.GetValue(null));
            // With the current ids 0 to 3, this returns version2_3_2. A new version only becomes
            // the highest if its id is greater than 3.
            return properties.OrderByDescending(v => v.id).First();
        }
    }
}
