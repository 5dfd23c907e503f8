// Stand-in for Syncfusion's PDF library (not served here, licence-bound): only the members that
// DTOPDF.aspx.cs uses. The PDF itself is written by the NuGet package PDFsharp.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using PdfSharp.Drawing;

namespace Syncfusion.Pdf
{
    /// <summary>
    /// Builds a PDFsharp document page by page. PDFDocument keeps its pages in order and adds one,
    /// raising PageCreated, when AutoCreatePages is set and either LastPage finds no page or
    /// NextPage runs past the last. Each page is 595 by 842 points, and PDFGraphics draws images on
    /// that page's PDFsharp canvas. Save writes the whole document into the HTTP response as a PDF
    /// attachment.
    /// </summary>
    public interface ITable
    {
    }

    public interface IPDFGraphicState
    {
        bool SplitImages { get; set; }
    }

    public enum HttpReadType
    {
        Save
    }

    public class PageCreatedEventArgs : EventArgs
    {
        public PageCreatedEventArgs(PDFPage page) { Page = page; }
        public PDFPage Page { get; }
    }

    public delegate void PageCreatedEventHandler(object sender, PageCreatedEventArgs args);

    public class PDFDocument
    {
        class GraphicState : IPDFGraphicState
        {
            public bool SplitImages { get; set; }
        }

        readonly PdfSharp.Pdf.PdfDocument document = new PdfSharp.Pdf.PdfDocument();
        readonly List<PDFPage> pages = new List<PDFPage>();

        public event PageCreatedEventHandler PageCreated;

        public bool AutoCreatePages { get; set; }

        public PDFPage LastPage
        {
            get
            {
                if (pages.Count == 0 && AutoCreatePages)
                    AddPage();
                return pages.Count == 0 ? null : pages[pages.Count - 1];
            }
        }

        public IPDFGraphicState CreateGraphicState() => new GraphicState();

        internal PDFPage AddPage()
        {
            var page = new PDFPage(this, document.AddPage());
            pages.Add(page);
            PageCreated?.Invoke(this, new PageCreatedEventArgs(page));
            return page;
        }

        internal PDFPage NextPage(PDFPage page)
        {
            int index = pages.IndexOf(page) + 1;
            if (index < pages.Count)
                return pages[index];
            return AutoCreatePages ? AddPage() : null;
        }

        public void Save(string name, HttpResponse response, HttpReadType type)
        {
            var stream = new MemoryStream();
            document.Save(stream, false);
            response.ContentType = "application/pdf";
            response.AddHeader("Content-Disposition", "attachment; filename=" + name);
            response.BinaryWrite(stream.ToArray());
        }
    }

    public class PDFPage
    {
        internal PDFPage(PDFDocument document, PdfSharp.Pdf.PdfPage page)
        {
            page.Width = XUnit.FromPoint(595);
            page.Height = XUnit.FromPoint(842);
            Graphics = new PDFGraphics(document, this, XGraphics.FromPdfPage(page));
        }

        public PDFGraphics Graphics { get; }

        public SizeF Size => new SizeF(595, 842);
    }

    public class PDFGraphics
    {
        readonly PDFDocument document;
        readonly PDFPage page;
        readonly XGraphics graphics;

        internal PDFGraphics(PDFDocument document, PDFPage page, XGraphics graphics)
        {
            this.document = document;
            this.page = page;
            this.graphics = graphics;
        }

        // Draws the image at its own resolution (libgdiplus leaves a new Bitmap's at 0: GDI+'s 96 then);
        // with SplitImages, the part below the page's foot continues at the top of the next page.
        public void DrawImage(PointF point, Image image, IPDFGraphicState state)
        {
            var stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);
            XImage ximage = XImage.FromStream(stream);
            double width = image.Width * 72.0 / (image.HorizontalResolution > 0 ? image.HorizontalResolution : 96);
            double height = image.Height * 72.0 / (image.VerticalResolution > 0 ? image.VerticalResolution : 96);
            PDFPage current = page;
            for (double y = point.Y; current != null; y -= current.Size.Height)
            {
                current.Graphics.graphics.DrawImage(ximage, point.X, y, width, height);
                if (state == null || !state.SplitImages || y + height <= current.Size.Height)
                    break;
                current = document.NextPage(current);
            }
        }
    }
}
