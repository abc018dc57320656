// Stand-in for Microsoft Office (Word, Excel, PowerPoint, Visio, Office.Core), a host program that is not on these machines:
// just the types and members that PdfConverter uses. Open returns a document; the other methods do nothing.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// Here msoTrue is 0 and msoFalse is 1, whereas in the Office type library msoTrue is -1 and
    /// msoFalse is 0.
    /// </summary>
    public enum MsoTriState { msoTrue, msoFalse }
}

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat { wdFormatPDF }

    public enum WdSaveOptions { wdDoNotSaveChanges }

    public class Application
    {
        public bool Visible { get; set; }
        public bool ScreenUpdating { get; set; }
        public Documents Documents { get; } = new Documents();
        public void Quit(ref object saveChanges, params object[] options) { }
    }

    public class Documents
    {
        /// <summary>
        /// Returns an empty document without reading the file, so a missing or damaged file raises
        /// no error here, unlike Word.
        /// </summary>
        public Document Open(ref object fileName, params object[] options) => new Document();
    }

    public class Document
    {
        public void Activate() { }
        public void SaveAs(ref object fileName, ref object fileFormat, params object[] options) { }
        public void Close(ref object saveChanges, params object[] options) { }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFixedFormatType { xlTypePDF }

    public class Application
    {
        public bool Visible { get; set; }
        public bool ScreenUpdating { get; set; }
        public bool DisplayAlerts { get; set; }
        public Workbooks Workbooks { get; } = new Workbooks();
        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Open(string fileName, params object[] options) => new Workbook();
    }

    public class Workbook
    {
        /// <summary>
        /// A zero-based array holding one sheet, whereas Excel's Worksheets is a collection indexed
        /// from 1.
        /// </summary>
        public Worksheet[] Worksheets { get; } = { new Worksheet() };
        public void ExportAsFixedFormat(XlFixedFormatType type, string fileName, params object[] options) { }
        public void Close(params object[] options) { }
    }

    public class Worksheet
    {
        public PageSetup PageSetup { get; } = new PageSetup();
    }

    public class PageSetup
    {
        public object Zoom { get; set; }
        public object FitToPagesWide { get; set; }
        public object FitToPagesTall { get; set; }
        public bool PrintGridlines { get; set; }
        public bool PrintNotes { get; set; }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;

    public enum PpFixedFormatType { ppFixedFormatTypePDF }

    public enum PpFixedFormatIntent { ppFixedFormatIntentPrint }

    public enum PpPrintHandoutOrder { ppPrintHandoutVerticalFirst }

    public enum PpPrintOutputType { ppPrintOutputSlides }

    public enum PpPrintRangeType { ppPrintAll }

    public class Application
    {
        public Presentations Presentations { get; } = new Presentations();
        public void Quit() { }
    }

    public class Presentations
    {
        public Presentation Open(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow) => new Presentation();
    }

    public class Presentation
    {
        public void ExportAsFixedFormat(string path, PpFixedFormatType type, params object[] options) { }
        public void Close() { }
    }
}

namespace Microsoft.Office.Interop.Visio
{
    public enum VisFixedFormatTypes { visFixedFormatPDF }

    public enum VisDocExIntent { visDocExIntentScreen }

    public enum VisPrintOutRange { visPrintAll }

    public class Application
    {
        public bool Visible { get; set; }
        public Documents Documents { get; } = new Documents();
        public void Quit() { }
    }

    public class Documents
    {
        public Document Open(string fileName) => new Document();
    }

    public class Document
    {
        public void ExportAsFixedFormat(VisFixedFormatTypes type, string fileName, params object[] options) { }
        public void Close() { }
    }
}
