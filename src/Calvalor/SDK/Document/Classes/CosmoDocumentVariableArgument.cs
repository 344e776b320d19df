/*
 * Wraps one argument of a DOCVARIABLE field for scripts and exposes only its value, read-only. The
 * event-arguments wrapper makes new ones on every read of its arguments.
 */
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using DevExpress.XtraRichEdit;

namespace calvalor.SDK.Document.Classes
{
    /// <summary>
    /// Ein Argument eines DOCVARIABLE-Feldes.
    /// </summary>
    [SDKClass("DocumentVariableArgument", initializationType: SDKInitializationType.None)]
    public class CosmoDocumentVariableArgument
    {
        internal Argument instance;

        [SDKIgnore]
        public CosmoDocumentVariableArgument(Argument instance)
        {
            this.instance = instance;
        }

        [SDKPropertyType(typeof(string), false)]
        public string value => instance.Value;
    }
}
