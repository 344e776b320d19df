// Stand-in for the DevExpress spreadsheet types that the print settings carry.
namespace DevExpress.Spreadsheet
{
    public enum PageOrientation { Default, Portrait, Landscape }

    /// <summary>
    /// A workbook format by its id, as the plug-in's DocumentFormatExcel lists them.
    /// </summary>
    public class DocumentFormat
    {
        private readonly int id;

        public DocumentFormat(int id)
        {
            this.id = id;
        }

        public override string ToString() => id.ToString();
    }
}
