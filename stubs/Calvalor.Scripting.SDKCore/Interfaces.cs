// Stand-in for the SDK core's interfaces between the host and the plug-in's classes.
using Microsoft.ClearScript;
using Microsoft.ClearScript.JavaScript;

namespace Calvalor.Scripting.SDKCore.Interfaces
{
    public interface ISupportConvertToJavaScriptObject
    {
        IJavaScriptObject ToJavaScriptObject();
    }

    public interface ITypeScriptInstanceBindable
    {
        IScriptObject TypeScriptInstance { get; }

        void BindTypeScriptInstance(IScriptObject instance);
    }

    /// <summary>
    /// Implemented by the host and set as the engine's HostData: makes the script object for a host object.
    /// </summary>
    public interface IScriptEngineJavaScriptObjectConstructor
    {
        IJavaScriptObject ConstructJsObject(string scriptTypeName, string className, object hostObject);
    }
}

namespace Calvalor.Scripting.SDKCore.Factory
{
    public interface ISDKFactory { }

    public interface IModuleSDKFactory { }

    /// <summary>
    /// Implemented by the host: takes the global classes that an SDK factory hands it.
    /// </summary>
    public interface ISDKReceiver
    {
        void AddHostType(string name, System.Type type);
    }
}
