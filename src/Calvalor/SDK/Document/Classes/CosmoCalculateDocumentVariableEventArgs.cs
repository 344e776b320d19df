/*
 * Hands the rich-text editor's document-variable event to scripts. The wrapper keeps the host's
 * event arguments and answers every property from them, so a script handler changes the host event
 * itself. Each read of arguments wraps every field argument anew as a
 * CosmoDocumentVariableArgument and converts the result with ConvertToJsArray. ToJavaScriptObject
 * makes the script-side object through the current engine's HostData, which must implement
 * IScriptEngineJavaScriptObjectConstructor.
 */
using System;
using System.Linq;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Calvalor.Scripting.SDKCore.Interfaces;
using DevExpress.XtraRichEdit;
using Microsoft.ClearScript;
using Microsoft.ClearScript.JavaScript;

namespace calvalor.SDK.Document.Classes
{
    /// <summary>
    /// Script wrapper around the CalculateDocumentVariable event arguments; value and handled are
    /// written through to the wrapped arguments.
    /// </summary>
    [SDKClass("CalculateDocumentVariableEventArgs", initializationType: SDKInitializationType.None)]
    public class CosmoCalculateDocumentVariableEventArgs : ISupportConvertToJavaScriptObject
    {
        internal CalculateDocumentVariableEventArgs instance;

        [SDKIgnore]
        public CosmoCalculateDocumentVariableEventArgs(CalculateDocumentVariableEventArgs instance)
        {
            this.instance = instance;
        }

        [SDKPropertyType(typeof(string), false)]
        public string variableName => instance.VariableName;

        [SDKPropertyType(typeof(CosmoDocumentVariableArgument[]), false)]
        public object arguments => instance.Arguments.Select(x => new CosmoDocumentVariableArgument(x)).ToArray().ConvertToJsArray();

        [SDKPropertyType(typeof(string), true)]
        public string value
        {
            get => instance.Value;
            set => instance.Value = value;
        }

        [SDKPropertyType(typeof(bool), true)]
        public bool handled
        {
            get => instance.Handled;
            set => instance.Handled = value;
        }

        [SDKIgnore]
        public IJavaScriptObject ToJavaScriptObject()
        {
            if (ScriptEngine.Current.HostData is not IScriptEngineJavaScriptObjectConstructor engineJsConstructor)
            {
                throw new InvalidOperationException("Das HostData-Objekt ist nicht vom Typ IScriptEngineJavaScriptObjectConstructor.");
            }

            // The first name matches the script type given in the SDKClass attribute, and the
            // second is this class's name. The wrapper itself goes in as the host object, so the
            // script object works on this same instance.
            return engineJsConstructor.ConstructJsObject("CalculateDocumentVariableEventArgs", nameof(CosmoCalculateDocumentVariableEventArgs), this);
        }
    }
}
