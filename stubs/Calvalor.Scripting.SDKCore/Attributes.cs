// Stand-in for the SDK core's attributes: metadata that the host reads to describe SDK types to
// scripts. Here they only carry their values.
using System;
using Calvalor.Scripting.SDKCore.Enums;

namespace Calvalor.Scripting.SDKCore
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SDKClassAttribute : Attribute
    {
        public SDKClassAttribute(string name = null, string parentName = null, SDKInitializationType initializationType = SDKInitializationType.None,
            SDKAvailability availability = SDKAvailability.Public, bool exportStatic = true, bool exportInstance = true, string description = null,
            bool exportScriptObjectConstructor = false, bool exportExplicitScriptStaticIsInstance = false)
        {
            Name = name;
            InitializationType = initializationType;
        }

        public string Name { get; }

        public SDKInitializationType InitializationType { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SDKInterfaceAttribute : Attribute
    {
        public SDKInterfaceAttribute(string name) { }

        public bool Inline { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SDKEnumClassAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class SDKIgnoreAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class SDKParamAttribute : Attribute
    {
        public SDKParamAttribute(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SDKPropertyTypeAttribute : Attribute
    {
        public SDKPropertyTypeAttribute(Type type, bool optional) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class SDKReturnTypeAttribute : Attribute
    {
        public SDKReturnTypeAttribute(Type type) { }

        public bool IsJsType { get; set; }
    }
}
