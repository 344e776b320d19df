// Stand-in for the SDK core's extensions: reading script objects and making script values in the
// current engine.
using System;
using System.Collections;
using System.Globalization;
using Calvalor.Scripting.SDKCore.Helper;
using Microsoft.ClearScript;
using Microsoft.ClearScript.JavaScript;

namespace Calvalor.Scripting.SDKCore.Extensions
{
    public static class ScriptObjectExtensions
    {
        /// <summary>
        /// A missing object, or a missing or undefined property, gives the default; other values
        /// are converted to T.
        /// </summary>
        public static T GetProperty<T>(this IScriptObject scriptObject, string name, T defaultValue)
        {
            object value = scriptObject?.GetProperty(name);
            if (value == null || value is Undefined)
            {
                return defaultValue;
            }
            if (value is T typed)
            {
                return typed;
            }
            return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
        }

        public static string GetStringProperty(this IScriptObject scriptObject, string name, string defaultValue) => scriptObject.GetProperty<string>(name, defaultValue);

        public static short? GetShortProperty(this IScriptObject scriptObject, string name, short? defaultValue) => scriptObject.GetProperty<short?>(name, defaultValue);

        public static DateTime? GetDateProperty(this IScriptObject scriptObject, string name, DateTime? defaultValue) => DateTimeHelper.FromJsDate(scriptObject?.GetProperty(name)) ?? defaultValue;

        /// <summary>
        /// A host object (such as an SDK enum value) is handed on as a script object that reads
        /// through to it.
        /// </summary>
        public static IScriptObject GetScriptObjectProperty(this IScriptObject scriptObject, string name)
        {
            object value = scriptObject?.GetProperty(name);
            if (value == null || value is Undefined || value is IScriptObject)
            {
                return value as IScriptObject;
            }
            return (IScriptObject)((IScriptObject)scriptObject.Engine.Evaluate("(o => new Proxy(o, {}))")).InvokeAsFunction(value);
        }

        public static ITypedArray<byte> ToJsTypedArray(this byte[] bytes)
        {
            var array = (ITypedArray<byte>)JsConstructor("Uint8Array").Invoke(true, bytes.Length);
            array.Write(bytes, 0, (ulong)bytes.Length, 0);
            return array;
        }

        public static object ToJsDate(this DateTime dateTime) => JsConstructor("Date").Invoke(true, (double)new DateTimeOffset(dateTime).ToUnixTimeMilliseconds());

        public static IJavaScriptObject ConvertToJsArray<T>(this T[] items)
        {
            var array = (IJavaScriptObject)JsConstructor("Array").Invoke(true);
            foreach (T item in items)
            {
                array.InvokeMethod("push", item);
            }
            return array;
        }

        public static T[] ToArray<T>(this IList list)
        {
            var result = new T[list.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (T)list[i];
            }
            return result;
        }

        private static IScriptObject JsConstructor(string name) => (IScriptObject)ScriptEngine.Current.Global.GetProperty(name);
    }
}
