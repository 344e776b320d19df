// Stand-in for the SDK core's helpers.
using System;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDKCore.Helper
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// A JavaScript Date (or a DateTime) as local time; anything else gives null.
        /// </summary>
        public static DateTime? FromJsDate(object value)
        {
            if (value is IScriptObject date)
            {
                return DateTimeOffset.FromUnixTimeMilliseconds(Convert.ToInt64(date.InvokeMethod("getTime"))).LocalDateTime;
            }
            return value as DateTime?;
        }
    }

    public static class WindowHelper
    {
        /// <summary>
        /// This host has no window.
        /// </summary>
        public static IntPtr GetWindowHandle() => IntPtr.Zero;
    }
}
