/*
 * Registers this assembly's script-facing types with the scripting host in two ways. BuildInto
 * scans the assembly by reflection. It first passes each type marked with SDKClassAttribute and
 * initialization type BeforeExecution to the receiver under the attribute's name, then each type
 * marked with SDKEnumClassAttribute under its plain type name. AppendModuleContext instead fills a
 * caller-supplied map with a fixed list of host types, each keyed by a short name with the suffix
 * "_Type". The two paths share no state, and each call rescans or rewrites from scratch.
 */
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Factory;
using Microsoft.ClearScript;
using Microsoft.ClearScript.JavaScript;
using Serilog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Loader;

namespace Calvalor.Scripting.SDK.Document.Factory
{
    /// <summary>
    /// Repräsentiert die SKD-Fabrik für diese Assembly.
    /// </summary>
    public class SDKFactory : ISDKFactory, IModuleSDKFactory
    {
        /// <summary>
        /// Statische Methode zum erstellen der SDK-Objekte. Wird vom <see cref="SDKList"/> aufgerufen.
        /// </summary>
        /// <param name="receiver"><see cref="ISDKReceiver"/></param>
        /// <param name="parameters">Optionale Parameter als <see cref="Dictionary{TKey, TValue}"/>.</param>
        public static void BuildInto(ISDKReceiver receiver, Dictionary<string, object> parameters)
        {
            Log.Debug("SDK Factory für Calvalor.Scripting.SDK.Document wird ausgeführt");

            // Host classes are added before enum classes.
            AddGlobalSDKHostClasses(receiver);
            AddGlobalSDKEnumClasses(receiver);
        }

        /// <summary>
        /// Statische Methode die vom <see cref="ScriptExecutor"/> aufgerufen wird um den Modul-Kontext herzustellen.
        /// </summary>
        /// <param name="map"><see cref="Dictionary{TKey, TValue}"/></param>
        /// <param name="parameters"><see cref="Dictionary{TKey, TValue}"/></param>
        public static void AppendModuleContext(IDictionary<string, object> map, Dictionary<string, object> parameters)
        {
            // The map is filled in place; the dictionary returned by the helper is discarded here,
            // so the caller sees the entries only through the map it passed in.
            AppendModuleHostTypeMap(map);
        }

        /// <summary>
        /// Fügt die globalen <see cref="Enum"/>-Hilfsklassen dem <see cref="ISDKReceiver"/> hinzu.
        /// </summary>
        /// <param name="receiver"><see cref="ISDKReceiver"/></param>
        private static void AddGlobalSDKEnumClasses(ISDKReceiver receiver)
        {
            // Every type in this assembly is checked, public or not, so any type that gains
            // SDKEnumClassAttribute is exposed without further registration.
            foreach (Type type in typeof(SDKFactory).Assembly.GetTypes())
            {
                if (type.GetCustomAttribute<SDKEnumClassAttribute>() != null)
                {
                    // Enum classes are registered under their C# type name, unlike host classes,
                    // which use the name given in their attribute.
                    receiver.AddHostType(type.Name, type);
                }
            }
        }

        /// <summary>
        /// Fügt die globalen SDK-Klassen an den <see cref="ISDKReceiver"/> an.
        /// </summary>
        /// <param name="receiver"><see cref="ISDKReceiver"/></param>
        private static void AddGlobalSDKHostClasses(ISDKReceiver receiver)
        {
            foreach (Type type in typeof(SDKFactory).Assembly.GetTypes())
            {
                // Types without the attribute yield null, and the null-conditional comparison
                // below is then false, so they are skipped.
                SDKClassAttribute sdkClass = type.GetCustomAttribute<SDKClassAttribute>();
                // Classes with any other initialization type are left out of the global
                // registration; in this document CosmoDocument is registered as Document and
                // CosmoDocumentPdf as DocumentPdf.
                if (sdkClass?.InitializationType == SDKInitializationType.BeforeExecution)
                {
                    receiver.AddHostType(sdkClass.Name, type);
                }
            }
        }
        /// <summary>
        /// Fügt die <see cref="Assembly"/> exportierten <see cref="HostType"/>-Typen dem <see cref="IScriptExecutor"/>-Kontext hinzu 
        /// </summary>
        /// <param name="map"><see cref="IDictionary{TKey, TValue}"/></param>
        private static IDictionary<string, object> AppendModuleHostTypeMap(IDictionary<string, object> map = null)
        {
            // A null map yields a fresh dictionary, which only the return value carries back.
            if (map == null)
            {
                map = new Dictionary<string, object>();
            }

            ///**DocumentClass**/
            map["CalculateDocumentVariableEventArgs_Type"]                  = typeof(global::calvalor.SDK.Document.Classes.CosmoCalculateDocumentVariableEventArgs).ToHostType();
            map["DocumentVariableArgument_Type"]                            = typeof(global::calvalor.SDK.Document.Classes.CosmoDocumentVariableArgument).ToHostType();

            ///**DocumentClassesClasses**/
            map["PdfAttachment_Type"]                                       = typeof(Classes.PdfAttachment).ToHostType();

            ///**DocumentHostObject**/
            map["Document_Type"]                                            = typeof(CosmoDocument).ToHostType();
            // Keys are written through the indexer, so an existing entry with the same key is
            // replaced rather than causing an exception.
            map["DocumentPdf_Type"]                                         = typeof(CosmoDocumentPdf).ToHostType();
            map["DocumentWord_Type"]                                        = typeof(global::calvalor.SDK.Document.CosmoDocumentWord).ToHostType();

            ///**DocumentEnum**/
            map["DocumentFormatExcel_Type"]                                 = typeof(Enum.DocumentFormatExcel).ToHostType();
            map["DocumentFormatWord_Type"]                                  = typeof(Enum.DocumentFormatWord).ToHostType();
            // Each enum entry follows the same pattern of the enum type's name with "_Type"
            // appended, so Duplex becomes Duplex_Type.
            map["Duplex_Type"]                                              = typeof(Enum.Duplex).ToHostType();
            map["PdfAttachmentRelationship_Type"]                           = typeof(Enum.PdfAttachmentRelationship).ToHostType();
            map["PdfDocumentDataExtractionPermissions_Type"]                = typeof(Enum.PdfDocumentDataExtractionPermissions).ToHostType();
            map["PdfDocumentInteractivityPermissions_Type"]                 = typeof(Enum.PdfDocumentInteractivityPermissions).ToHostType();
            map["PdfDocumentModificationPermissions_Type"]                  = typeof(Enum.PdfDocumentModificationPermissions).ToHostType();
            map["PdfDocumentPrintingPermissions_Type"]                      = typeof(Enum.PdfDocumentPrintingPermissions).ToHostType();
            map["PdfEncryptionAlgorithm_Type"]                              = typeof(Enum.PdfEncryptionAlgorithm).ToHostType();
            map["PdfPrintPageOrientation_Type"]                             = typeof(Enum.PdfPrintPageOrientation).ToHostType();
            map["PdfPrintScaleMode_Type"]                                   = typeof(Enum.PdfPrintScaleMode).ToHostType();
            map["PdfZugferdConformanceLevel_Type"]                          = typeof(Enum.PdfZugferdConformanceLevel).ToHostType();
            map["PdfZugferdVersion_Type"]                                   = typeof(Enum.PdfZugferdVersion).ToHostType();
            map["WorkbookPrintPageOrientation_Type"]                        = typeof(Enum.WorkbookPrintPageOrientation).ToHostType();

            // When a map was passed in, this is that same instance.
            return map;
        }
    }
}
