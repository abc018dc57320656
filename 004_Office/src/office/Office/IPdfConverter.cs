/*
 * Declares conversion of documents into PDF and back out of PDF.
 */
namespace Tallanor.Office
{
    public interface IPdfConverter
    {
        void ConvertToPdf(string sourceFile, string pdfFile);

        void ConvertFromPdf(string pdfFile, string destFile);
    }
}
