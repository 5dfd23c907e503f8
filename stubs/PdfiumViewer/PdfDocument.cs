// Stand-in for PdfiumViewer (not served by NuGet here): only what src/pdf calls, handing on to
// the real PDFium library of the NuGet package bblanchon.PDFium.Linux through P/Invoke.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace PdfiumViewer
{
    /// <summary>
    /// Opens a PDF with PDFium through P/Invoke and renders one page at a time into a 32-bit ARGB
    /// GDI+ bitmap. PDFium writes straight into the bitmap's locked pixel buffer, which is first
    /// filled with opaque white, or with fully transparent white when Transparent is set. Size
    /// follows 72 points per inch, so a 200 by 100 pt page at 144 dpi gives 400 by 200 pixels.
    /// </summary>
    public enum PdfRenderFlags
    {
        Transparent = 1
    }

    public class PdfDocument : IDisposable
    {
        const string Lib = "pdfium";
        [DllImport(Lib)] static extern void FPDF_InitLibrary();
        [DllImport(Lib)] static extern IntPtr FPDF_LoadDocument(string path, string password);
        [DllImport(Lib)] static extern void FPDF_CloseDocument(IntPtr document);
        [DllImport(Lib)] static extern int FPDF_GetPageCount(IntPtr document);
        [DllImport(Lib)] static extern IntPtr FPDF_LoadPage(IntPtr document, int index);
        [DllImport(Lib)] static extern void FPDF_ClosePage(IntPtr page);
        [DllImport(Lib)] static extern float FPDF_GetPageWidthF(IntPtr page);
        [DllImport(Lib)] static extern float FPDF_GetPageHeightF(IntPtr page);
        [DllImport(Lib)] static extern IntPtr FPDFBitmap_CreateEx(int width, int height, int format, IntPtr scan0, int stride);
        [DllImport(Lib)] static extern void FPDFBitmap_Destroy(IntPtr bitmap);
        [DllImport(Lib)] static extern void FPDFBitmap_FillRect(IntPtr bitmap, int left, int top, int width, int height, ulong color);
        [DllImport(Lib)] static extern void FPDF_RenderPageBitmap(IntPtr bitmap, IntPtr page, int startX, int startY, int sizeX, int sizeY, int rotate, int flags);

        const int FPDFBitmap_BGRA = 4;
        static PdfDocument() { FPDF_InitLibrary(); }

        IntPtr document;

        PdfDocument(IntPtr document) { this.document = document; }

        public static PdfDocument Load(string path, string password)
        {
            IntPtr document = FPDF_LoadDocument(path, password);
            if (document == IntPtr.Zero)
                throw new IOException("PDFium could not open " + path);
            return new PdfDocument(document);
        }

        public int PageCount => FPDF_GetPageCount(document);

        public Image Render(int page, float dpiX, float dpiY, PdfRenderFlags flags)
        {
            IntPtr pdfPage = FPDF_LoadPage(document, page);
            if (pdfPage == IntPtr.Zero)
                throw new ArgumentOutOfRangeException(nameof(page));
            try
            {
                int width = (int)Math.Round(FPDF_GetPageWidthF(pdfPage) * dpiX / 72);
                int height = (int)Math.Round(FPDF_GetPageHeightF(pdfPage) * dpiY / 72);
                var image = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                image.SetResolution(dpiX, dpiY);
                BitmapData data = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, image.PixelFormat);
                IntPtr bitmap = FPDFBitmap_CreateEx(width, height, FPDFBitmap_BGRA, data.Scan0, data.Stride);
                FPDFBitmap_FillRect(bitmap, 0, 0, width, height, (flags & PdfRenderFlags.Transparent) != 0 ? 0x00FFFFFFUL : 0xFFFFFFFFUL);
                FPDF_RenderPageBitmap(bitmap, pdfPage, 0, 0, width, height, 0, 0);
                FPDFBitmap_Destroy(bitmap);
                image.UnlockBits(data);
                return image;
            }
            finally
            {
                FPDF_ClosePage(pdfPage);
            }
        }

        public void Dispose()
        {
            if (document != IntPtr.Zero)
                FPDF_CloseDocument(document);
            document = IntPtr.Zero;
        }
    }
}
