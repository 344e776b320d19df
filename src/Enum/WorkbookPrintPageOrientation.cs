using System;
using DevExpress.Spreadsheet;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Microsoft.ClearScript;

namespace Calvalor.Scripting.SDK.Document.Enum
{
    /// <summary>
    /// Script-facing enumeration of workbook print orientations. Each instance has an id from 0 to
    /// 2 and a name.
    /// </summary>
    [SDKEnumClass]
    public class WorkbookPrintPageOrientation : EnumIntBase
    {
        /// <summary>
        /// Contructor
        /// </summary>
        [SDKIgnore]
        public WorkbookPrintPageOrientation(int id, string name) : base(id, name)
        {
        }

        /// <summary>
        /// Contructor, which can be used to create an object from an script object.
        /// </summary>
        /// <param name="scriptObject">The script object from the script.</param>
        /// <param name="defaultValueId">The id to use as default if no id or name is set.</param>
        /// <exception cref="ArgumentException"></exception>
        [SDKIgnore]
        public WorkbookPrintPageOrientation(IScriptObject scriptObject, int defaultValueId) : this(scriptObject.GetProperty<int>("id", defaultValueId), scriptObject.GetStringProperty("name", GetFromInt(defaultValueId).name))
        {
        }

        /// <summary>
        /// Printing is portrait or landscape depending on the current conditions of a cell. For example, in a text cell, a page will be printed using portrait orientation and, in an embedded chart, a page will be printed using the Landscape orientation.
        /// </summary>
		public static WorkbookPrintPageOrientation @default { get; } = new WorkbookPrintPageOrientation(0, "Default");

        /// <summary>
        /// Pages should be printed using the Portrait mode.
        /// </summary>
        public static WorkbookPrintPageOrientation portrait { get; } = new WorkbookPrintPageOrientation(1, "Portrait");

        /// <summary>
        /// Pages should be printed using the Landscape mode.
        /// </summary>
        public static WorkbookPrintPageOrientation landscape { get; } = new WorkbookPrintPageOrientation(2, "Landscape");

        /// <summary>
        /// Gets the instance from the int value.
        /// </summary>
        [SDKIgnore]
        internal static WorkbookPrintPageOrientation GetFromInt(int id)
        {
            // Only ids 0 to 2 are valid; any other id throws. The script-object constructor calls
            // this for its default name before reading the script, so a bad defaultValueId throws
            // even when the script supplies valid values.
            return id switch
            {
                0 => @default,
                1 => portrait,
                2 => landscape,
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }
}
