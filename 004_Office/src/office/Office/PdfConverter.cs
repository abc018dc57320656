/*
 * Converts Word, Excel, PowerPoint and Visio files to PDF by driving the matching Office
 * application through COM interop. ConvertToPdf picks the application from the source file's
 * extension and hands the paths to one static method per application. Each of those methods starts
 * its own application instance, opens the source, writes the PDF, and then, in a finally block,
 * closes the document, quits the application and releases both COM objects. No state is kept
 * between calls, so every conversion pays the cost of starting and stopping an Office process.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using Word = Microsoft.Office.Interop.Word;
using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Visio = Microsoft.Office.Interop.Visio;

namespace Tallanor.Office
{
    using Office = Microsoft.Office.Core;

    /// <summary>
    /// Has no fields; all of the work happens inside the application instance that each conversion
    /// creates for itself.
    /// </summary>
    public class PdfConverter : IPdfConverter
    {
        /// <summary>
        /// The extension is lower-cased before matching, so "Report.DOCX" still reaches WordToPdf.
        /// A name with no extension gives an empty string and falls through to the default case.
        /// </summary>
        public void ConvertToPdf(string sourceFile, string pdfFile)
        {
            switch (Path.GetExtension(sourceFile).ToLower())
            {
                // RTF files are routed to Word along with the native Word formats.
                case ".doc":
                case ".rtf":
                case ".docx":
                    WordToPdf(sourceFile, pdfFile);
                    break;

                case ".xls":
                case ".xlsx":
                    ExcelToPdf(sourceFile, pdfFile);
                    break;

                case ".ppt":
                case ".pptx":
                    PowerPointToPdf(sourceFile, pdfFile);
                    break;

                case ".vsd":
                case ".vdx":
                case ".vsdx":
                    VisioToPdf(sourceFile, pdfFile);
                    break;

                default:
                    throw new InvalidOperationException("Unsupported source file format.");
            }
        }

        /// <summary>
        /// Starts a new Word instance with screen updating turned off, opens the file, saves a PDF
        /// copy and shuts Word down again.
        /// </summary>
        public static void WordToPdf(string wordFile, string pdfFile)
        {
            Word.Application app = new Word.Application
            {
                Visible = false,
                ScreenUpdating = false
            };

            if (app == null)
            {
                throw new Exception("Failed to start Microsoft Word application.");
            }

            Word.Document doc = null;
            try
            {
                // Documents.Open takes its FileName by ref as an object, so the path is boxed
                // first. Every Missing.Value argument leaves that optional parameter at Word's
                // default.
                Object fileName = wordFile;

                doc = app.Documents.Open(
                    ref fileName, // FileName,
                    Missing.Value, // ConfirmConversions
                    Missing.Value, // ReadOnly
                    Missing.Value, // AddToRecentFiles
                    Missing.Value, // PasswordDocument
                    Missing.Value, // PasswordTemplate
                    Missing.Value, // Revert
                    Missing.Value, // WritePasswordDocument
                    Missing.Value, // WritePaswordTemplate
                    Missing.Value, // Format
                    Missing.Value, // Encoding
                    Missing.Value, // visible
                    Missing.Value, // OpenConflictDocument
                    Missing.Value, // OpenAndRepair
                    Missing.Value, // DocumentDirection
                    Missing.Value // NoEncodingDialog
                );

                if (doc == null)
                {
                    throw new InvalidOperationException("Failed to open Microsoft Word document.");
                }
                doc.Activate();

                Object outputFileName = pdfFile;
                // Passing wdFormatPDF makes SaveAs write the PDF to pdfFile. The source document
                // on disk is not rewritten.
                Object fileFormat = Word.WdSaveFormat.wdFormatPDF;

                doc.SaveAs(ref outputFileName, // FileName,
                    ref fileFormat, // FileFormat,
                    Missing.Value, // LockComments,
                    Missing.Value, // PasswordComments,
                    Missing.Value, // AddToRecentFiles,
                    Missing.Value, // WritePasswordComments,
                    Missing.Value, // ReadOnlyRecommended,
                    Missing.Value, // EmbedTrueTypeFonts,
                    Missing.Value, // SaveNativePictureFormat,
                    Missing.Value, // SaveFormsData,
                    Missing.Value, // SaveAsAOCELetter,
                    Missing.Value, // Encoding,
                    Missing.Value, // InsertLineBreaks,
                    Missing.Value, // AllowSubstitutions,
                    Missing.Value, // LineEnding,
                    Missing.Value); // AddBiDiMarks
            }
            finally
            {
                // The same do-not-save option is passed to both Close and Quit, so the source is
                // never saved back when Word shuts down.
                Object saveChanges = Word.WdSaveOptions.wdDoNotSaveChanges;
                if (doc != null)
                {
                    doc.Close(ref saveChanges, // SaveChanges,
                        Missing.Value, // OriginalFormat
                        Missing.Value); // RouteDocument

                    Marshal.ReleaseComObject(doc);
                }

                // Quit runs even when Open or SaveAs threw, so the Word instance started by this
                // call is asked to exit on every path. The reference is released only after Quit.
                app.Quit(ref saveChanges, // SaveChanges,
                    Missing.Value, // OriginalFormat,
                    Missing.Value); // RouteDocument
                Marshal.ReleaseComObject(app);
            }
        }

        /// <summary>
        /// DisplayAlerts is turned off in addition to the visibility settings, which keeps Excel
        /// from waiting on dialog prompts while it runs unattended.
        /// </summary>
        public static void ExcelToPdf(string excelFile, string pdfFile)
        {
            Excel.Application app = new Excel.Application
            {
                Visible = false,
                ScreenUpdating = false,
                DisplayAlerts = false
            };

            if (app == null)
            {
                throw new Exception("Failed to start Microsoft Excel application.");
            }
            Excel.Workbook doc = null;
            try
            {
                // The second and third arguments are UpdateLinks = false and ReadOnly = true, so
                // external links are not refreshed and the workbook is opened read-only.
                doc = app.Workbooks.Open(excelFile,
                    false, true, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                    Missing.Value, Missing.Value, Missing.Value);

                if (doc == null)
                {
                    throw new InvalidOperationException("Failed to open Microsoft Excel document.");
                }

                // Page setup is changed only on the workbook held in memory. Zoom must be false
                // for the FitToPages values to take effect, and together these settings scale each
                // sheet down onto a single page.
                foreach (Excel.Worksheet ws in doc.Worksheets)
                {
                    ws.PageSetup.Zoom = false;
                    ws.PageSetup.FitToPagesWide = 1;
                    ws.PageSetup.FitToPagesTall = 1;
                    ws.PageSetup.PrintGridlines = false;
                    ws.PageSetup.PrintNotes = true;
                }

                // IgnorePrintAreas is false, so any print areas defined in the workbook limit what
                // is exported.
                doc.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, pdfFile,
                        Missing.Value, // Quality
                        Missing.Value, // IncludeDocProperties
                        false, // IgnorePrintAreas
                        Missing.Value, // From
                        Missing.Value, // To
                        Missing.Value, // OpenAfterPublish
                        Missing.Value // FixedFormatExtClassPtr
                );
            }
            finally
            {
                if (doc != null)
                {
                    // All three Close arguments are left at their defaults before the workbook
                    // reference is released.
                    doc.Close(Missing.Value, Missing.Value, Missing.Value);
                    Marshal.ReleaseComObject(doc);
                }

                app.Quit();
                Marshal.ReleaseComObject(app);
            }
        }

        /// <summary>
        /// Unlike the Word and Excel paths, this method sets no visibility or alert properties on
        /// the application object.
        /// </summary>
        public static void PowerPointToPdf(string powerPointFile, string pdfFile)
        {
            PowerPoint.Application app = new PowerPoint.Application();
            if (app == null)
            {
                throw new Exception("Failed to start Microsoft Power Point application.");
            }

            PowerPoint.Presentation doc = null;
            try
            {
                // Before every open, appends a record of the path and flag values to test.log in
                // the user's temp folder.
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "test.log"),
                    $"app.Presentations.Open({powerPointFile}, {Office.MsoTriState.msoTrue}, {Office.MsoTriState.msoTrue}, {Office.MsoTriState.msoFalse})");
                // The flags are ReadOnly = true, Untitled = true and WithWindow = false, so the
                // presentation opens without a visible window.
                doc = app.Presentations.Open(powerPointFile,
                    Office.MsoTriState.msoTrue,
                    Office.MsoTriState.msoTrue,
                    Office.MsoTriState.msoFalse
                );
                if (doc == null)
                {
                    throw new InvalidOperationException("Failed to open Microsoft Power Point document.");
                }
                // Exports every slide with print intent as plain slides, with no frames and no
                // hidden slides. Document properties are left out, but IRM settings, structure
                // tags and bitmaps of missing fonts are kept.
                doc.ExportAsFixedFormat(pdfFile,
                    PowerPoint.PpFixedFormatType.ppFixedFormatTypePDF,
                    PowerPoint.PpFixedFormatIntent.ppFixedFormatIntentPrint,
                    Office.MsoTriState.msoFalse,
                    PowerPoint.PpPrintHandoutOrder.ppPrintHandoutVerticalFirst,
                    PowerPoint.PpPrintOutputType.ppPrintOutputSlides,
                    Office.MsoTriState.msoFalse, null,
                    PowerPoint.PpPrintRangeType.ppPrintAll,
                    string.Empty, false,
                    true,
                    true,
                    true,
                    false,
                    Missing.Value
                );
            }
            finally
            {
                if (doc != null)
                {
                    doc.Close();
                    Marshal.ReleaseComObject(doc);
                }
                app.Quit();
                Marshal.ReleaseComObject(app);
            }
        }

        /// <summary>
        /// Only the construction of the Visio application sits in its own try block, and any
        /// failure there is rethrown with the original exception attached as the cause.
        /// </summary>
        public static void VisioToPdf(string visioFile, string pdfFile)
        {
            Visio.Application app = null;
            try
            {
                app = new Visio.Application();
                app.Visible = false;
            }
            catch (Exception cause)
            {
                throw new Exception("Failed to start Microsoft Visio application.", cause);
            }

            Visio.Document doc = null;
            try
            {
                doc = app.Documents.Open(visioFile);
                if (doc == null)
                {
                    throw new InvalidOperationException("Failed to open Microsoft Visio document.");
                }
                // Exports all pages with screen intent, including the page background, the
                // document properties and the structure tags.
                doc.ExportAsFixedFormat(Visio.VisFixedFormatTypes.visFixedFormatPDF,
                        pdfFile,
                        Visio.VisDocExIntent.visDocExIntentScreen,
                        Visio.VisPrintOutRange.visPrintAll,
                        1,
                        -1,
                        false,
                        true,
                        true,
                        true,
                        false,
                        Missing.Value);
            }
            finally
            {
                if (doc != null)
                {
                    doc.Close();
                    Marshal.ReleaseComObject(doc);
                }
                // When control reaches this point, app was created successfully, because a failure
                // during construction already left the method through the rethrow above.
                app.Quit();
                Marshal.ReleaseComObject(app);
            }
        }

        /// <summary>
        /// Required by IPdfConverter. It throws NotSupportedException for every input.
        /// </summary>
        public void ConvertFromPdf(string pdfFile, string destFile)
        {
            throw new NotSupportedException();
        }
    }
}
