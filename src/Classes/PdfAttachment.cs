/*
 * Wraps a DevExpress PdfFileAttachment so scripts can read and write it, with each property
 * forwarding straight to the wrapped instance rather than keeping its own copy. An instance starts
 * as a new attachment, wraps an existing one, or is built from a script object whose keys overlay
 * the new attachment's defaults. GetOption chooses between the default and script-object routes,
 * and ToJavaScriptObject hands the wrapper back to the running script engine as a JavaScript
 * object.
 */
using System;
using Microsoft.ClearScript;
using Microsoft.ClearScript.JavaScript;
using DevExpress.Pdf;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Calvalor.Scripting.SDKCore.Helper;
using Calvalor.Scripting.SDKCore.Interfaces;
using Calvalor.Scripting.SDK.Document.Enum;

namespace Calvalor.Scripting.SDK.Document.Classes
{
    [SDKClass(initializationType: SDKInitializationType.None, exportScriptObjectConstructor: true, exportExplicitScriptStaticIsInstance: true)]
    public class PdfAttachment : ISupportConvertToJavaScriptObject
    {
        /// <summary>
        /// The single backing attachment that all properties read and write, so changes made
        /// through the wrapper show up directly on this object.
        /// </summary>
        internal PdfFileAttachment instance;

        /// <summary>
        /// Contructor.
        /// </summary>
        [SDKIgnore]
        public PdfAttachment()
        {
            instance = new PdfFileAttachment();
        }

        /// <summary>
        /// Contructor with an existing instance.
        /// </summary>
        [SDKIgnore]
        public PdfAttachment(PdfFileAttachment instance)
        {
            this.instance = instance;
        }

        /// <summary>
        /// Contructor from a script object, e.g. created in a JS script.
        /// </summary>
        [SDKIgnore]
        public PdfAttachment(IScriptObject scriptObject) : this()
        {
            // Each lookup passes the attachment's current value as its fallback, so a key missing
            // from the script object leaves the default of the fresh attachment unchanged.
            instance.FileName = scriptObject.GetStringProperty("fileName", instance.FileName);
            instance.Description = scriptObject.GetStringProperty("description", instance.Description);
            instance.MimeType = scriptObject.GetStringProperty("mimeType", instance.MimeType);
            // The current value is passed as its DateTime part, and the result is cast back to a
            // nullable DateTimeOffset.
            instance.CreationDate = (DateTimeOffset?)scriptObject.GetDateProperty("creationDate", instance.CreationDate?.DateTime);
            instance.ModificationDate = (DateTimeOffset?)scriptObject.GetDateProperty("modificationDate", instance.ModificationDate?.DateTime);
            // The current relationship is passed as an int default, and the assignment goes
            // through the relationship property setter, which stores the enum by its id.
            relationship = new PdfAttachmentRelationship(scriptObject.GetScriptObjectProperty("relationship"), (int)instance.Relationship);

            // The data key is optional and read as a byte typed array; when it is absent, Data
            // keeps whatever the new attachment holds.
            var data = scriptObject.GetProperty<ITypedArray<byte>>("data", null);
            if (data != null)
            {
                instance.Data = data.ArrayBuffer.GetBytes();
            }
        }

        [SDKPropertyType(typeof(string), true)]
        public string fileName
        {
            get => instance.FileName;
            set => instance.FileName = value;
        }

        [SDKPropertyType(typeof(string), true)]
        public string description
        {
            get => instance.Description;
            set => instance.Description = value;
        }

        [SDKPropertyType(typeof(string), true)]
        public string mimeType
        {
            get => instance.MimeType;
            set => instance.MimeType = value;
        }

        [SDKPropertyType(typeof(DateTime), true)]
        public object creationDate
        {
            // A null date reaches the script as null; otherwise only the DateTime part is
            // converted, so the offset is dropped.
            get => instance.CreationDate?.DateTime.ToJsDate();
            set => instance.CreationDate = (DateTimeOffset?)DateTimeHelper.FromJsDate(value);
        }

        [SDKPropertyType(typeof(DateTime), true)]
        public object modificationDate
        {
            get => instance.ModificationDate?.DateTime.ToJsDate();
            set => instance.ModificationDate = (DateTimeOffset?)DateTimeHelper.FromJsDate(value);
        }

        [SDKPropertyType(typeof(ITypedArray<byte>), true)]
        public ITypedArray<byte> data
        {
            get => instance.Data.ToJsTypedArray();
            // Assigning null from the script clears Data.
            set => instance.Data = value?.ArrayBuffer.GetBytes();
        }

        [SDKPropertyType(typeof(PdfAttachmentRelationship), true)]
        public PdfAttachmentRelationship relationship
        {
            // The stored enum is turned into an int and then into the matching relationship
            // object; the setter casts the id back, so those ids must line up with
            // PdfAssociatedFileRelationship values.
            get => PdfAttachmentRelationship.GetFromInt((int)instance.Relationship);
            set => instance.Relationship = (PdfAssociatedFileRelationship)value.id;
        }

        /// <summary>
        /// Gets a <see cref="PdfAttachment"/> instance based on the given IScriptObject. If not available, the default <see cref="PdfAttachment"/> will be returned.
        /// </summary>
        /// <param name="scriptObject">The IScriptObject to get the instance from.</param>
        /// <returns>Instance of <see cref="PdfAttachment"/> based. If not available, the default instance will be returned.</returns>
        internal static PdfAttachment GetOption(IScriptObject scriptObject)
        {
            // A null script object gives an attachment with the defaults of a freshly constructed
            // PdfFileAttachment.
            if (scriptObject == null)
            {
                return new PdfAttachment();
            }
            else
            {
                return new PdfAttachment(scriptObject);
            }
        }

        [SDKIgnore]
        public IJavaScriptObject ToJavaScriptObject()
        {
            // Conversion only works when the current engine's HostData can build JavaScript
            // objects; otherwise this throws.
            if (ScriptEngine.Current.HostData is not IScriptEngineJavaScriptObjectConstructor engineJsConstructor)
            {
                throw new InvalidOperationException("Das HostData-Objekt ist nicht vom Typ IScriptEngineJavaScriptObjectConstructor.");
            }

            return engineJsConstructor.ConstructJsObject("PdfAttachment", nameof(PdfAttachment), this);
        }
    }
}
