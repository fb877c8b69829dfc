// Stand-in for PDFsharp's XPS to PDF converter (PdfSharp.Xps.XpsConverter): a plain stand-in that
// does not render the XPS content; it writes a one-page PDF with the line "Converted from XPS".
using System;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.WPFonts;
using PdfSharp.Xps.XpsModel;

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        static XpsConverter()
        {
            // Where no system font can be found (as on Linux), use the font that ships with PDFsharp.
            if (GlobalFontSettings.FallbackFontResolver == null)
            {
                GlobalFontSettings.FallbackFontResolver = new BundledFontResolver();
            }
        }

        /// <summary>
        /// Writes a one-page PDF to pdfFilename; the XPS content and docIndex are not used.
        /// </summary>
        public static void Convert(XpsDocument xpsDocument, string pdfFilename, int docIndex)
        {
            if (xpsDocument == null)
            {
                throw new ArgumentNullException(nameof(xpsDocument));
            }

            using (var pdf = new PdfDocument())
            {
                var page = pdf.AddPage();
                using (var graphics = XGraphics.FromPdfPage(page))
                {
                    var font = new XFont("Segoe WP", 14);
                    graphics.DrawString("Converted from XPS", font, XBrushes.Black, new XPoint(72, 72));
                }

                pdf.Save(pdfFilename);
            }
        }

        // Answers every font request with Segoe WP from the PdfSharp.WPFonts assembly.
        private sealed class BundledFontResolver : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
            {
                return new FontResolverInfo("SegoeWP");
            }

            public byte[] GetFont(string faceName)
            {
                return FontDataHelper.SegoeWP;
            }
        }
    }
}
