using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace calvalor.SDK.Document.Classes
{
    /// <summary>
    /// Lade-Optionen für ein Word-Dokument.
    /// </summary>
    [SDKInterface("DocumentWordLoadOptions", Inline = true)]
    public class CosmoDocumentWordLoadOptions
    {
        /// <summary>
        /// Das Passwort eines verschlüsselten Dokuments.
        /// </summary>
        [SDKPropertyType(typeof(string), true)]
        public string password { get; set; }

        /// <summary>
        /// Hebt den Schreibschutz nach dem Laden auf.
        /// </summary>
        [SDKPropertyType(typeof(bool), true)]
        public bool unprotectDocument { get; set; }

        /// <summary>
        /// Liest die Optionen aus dem Skript-Objekt; null ergibt die Standardwerte.
        /// </summary>
        internal static CosmoDocumentWordLoadOptions FromScriptObject(IScriptObject scriptObject)
        {
            return new CosmoDocumentWordLoadOptions
            {
                password = scriptObject.GetStringProperty("password", null),
                unprotectDocument = scriptObject.GetProperty<bool>("unprotectDocument", false)
            };
        }
    }
}
