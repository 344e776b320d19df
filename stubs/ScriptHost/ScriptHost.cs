// Stand-in for the scripting host: loads the plug-in through its SDK factory and runs one script
// module in ClearScript's V8 engine, with the plug-in's globals and its host types in import.meta.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Calvalor.Scripting.SDK.Document.Factory;
using Calvalor.Scripting.SDKCore.Factory;
using Calvalor.Scripting.SDKCore.Interfaces;
using Microsoft.ClearScript;
using Microsoft.ClearScript.JavaScript;
using Microsoft.ClearScript.V8;

namespace ScriptHost
{
    public sealed class ScriptHost : ISDKReceiver, IScriptEngineJavaScriptObjectConstructor, IDisposable
    {
        public ScriptHost()
        {
            Engine = new V8ScriptEngine(V8ScriptEngineFlags.EnableTaskPromiseConversion) { HostData = this };
            Engine.AddHostType("Console", typeof(Console));
            SDKFactory.BuildInto(this, new Dictionary<string, object>());
        }

        public V8ScriptEngine Engine { get; }

        public void AddHostType(string name, Type type) => Engine.AddHostType(name, type);

        /// <summary>
        /// A script object that reads and writes through to the host object.
        /// </summary>
        public IJavaScriptObject ConstructJsObject(string scriptTypeName, string className, object hostObject)
        {
            return (IJavaScriptObject)((IScriptObject)Engine.Evaluate("(o => new Proxy(o, {}))")).InvokeAsFunction(hostObject);
        }

        /// <summary>
        /// Runs the file as a standard module and waits for it, top-level await included.
        /// </summary>
        public void RunModule(string path)
        {
            var info = new DocumentInfo(new Uri(Path.GetFullPath(path)))
            {
                Category = ModuleCategory.Standard,
                ContextCallback = _ =>
                {
                    var map = new Dictionary<string, object>();
                    SDKFactory.AppendModuleContext(map, new Dictionary<string, object>());
                    return map;
                }
            };
            if (Engine.Evaluate(info, File.ReadAllText(path)) is Task module)
            {
                module.GetAwaiter().GetResult();
            }
        }

        public void Dispose() => Engine.Dispose();

        public static int Main(string[] args)
        {
            using var host = new ScriptHost();
            try
            {
                host.RunModule(args[0]);
                return 0;
            }
            catch (ScriptEngineException exception)
            {
                Console.Error.WriteLine(exception.ErrorDetails);
                return 1;
            }
        }
    }
}
