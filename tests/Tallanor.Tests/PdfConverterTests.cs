/*
 * Checks through IPdfConverter that PdfConverter refuses a plain text source with an exact message
 * and refuses any conversion out of PDF.
 */
using System;
using Tallanor.Office;
using Xunit;

namespace Tallanor.Tests
{
    public class PdfConverterTests
    {
        private readonly IPdfConverter converter = new PdfConverter();

        [Fact]
        public void UnsupportedSourceFormatIsRefused()
        {
            var error = Assert.Throws<InvalidOperationException>(() => converter.ConvertToPdf("notes.txt", "notes.pdf"));

            // The message text itself is compared, so any rewording of it fails this test.
            Assert.Equal("Unsupported source file format.", error.Message);
        }

        [Fact]
        public void ConvertFromPdfIsNotSupported()
        {
            Assert.Throws<NotSupportedException>(() => converter.ConvertFromPdf("report.pdf", "report.docx"));
        }
    }
}
