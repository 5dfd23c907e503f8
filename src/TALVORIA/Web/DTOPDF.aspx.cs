/*
 * Renders a fixed block of HTML to an image and sends it to the browser as a PDF download named
 * Test.pdf. OnInit attaches Page_Load, which runs the chain CreateHTML, then CreateBitmap, then
 * LoadFinished. The HTML string is laid out by an HTMLUIControl and painted into a Bitmap. The
 * bitmap is drawn at the top-left of the PDF document's last page, and the document is saved into
 * the Response. The pdfDoc field is shared by Page_Load and the PageCreated handler that
 * InitializeComponent subscribes.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Syncfusion.Pdf;
using Syncfusion.Windows.Forms.HTMLUI;
using System.Drawing;

namespace TALVORIA.Web
{
    // Main Class
    public class DTOPDF : System.Web.UI.Page
    {
        PDFDocument pdfDoc = new PDFDocument();
        HTMLUIControl ctlHtmlUI = new HTMLUIControl();

        int intVerticalPosition = 0;
        const int PAGE_HEIGHT = 842;        
        ITable tbl;
        ITable tbl2;
        #region Event Handlers
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The graphic state is built before drawing because it is passed to DrawImage below,
            // so its SplitImages setting governs how the single tall bitmap is placed.
            IPDFGraphicState imageState = pdfDoc.CreateGraphicState();
            imageState.SplitImages = true;

            string strHtml = CreateHTML();

            // This is set before DrawImage so the document may add pages while the image is drawn,
            // rather than only after.
            pdfDoc.AutoCreatePages = true;

            // The using block disposes the bitmap only after Save has written the PDF to the
            // response, so the image stays valid for the whole draw and save sequence.
            using (Bitmap objBitmap = CreateBitmap(strHtml))
            {
                pdfDoc.LastPage.Graphics.DrawImage(PointF.Empty, objBitmap, imageState);
                pdfDoc.Save("Test.pdf", Response, HttpReadType.Save);
            }
        }
        private string CreateHTML()
        {

            // Only the heading word of each row goes inside this span, which is closed right after
            // it, so the repeated body text keeps the table's default styling.
            string strOpenSpan = "<SPAN style=\"FONT-SIZE: 12pt; FONT-FAMILY: 'Times New Roman'; mso-bidi-font-size: 12.0pt; mso-fareast-font-family: 'Times New Roman'; mso-ansi-language: EN-US; mso-fareast-language: EN-US; mso-bidi-language: AR-SA\">";
            StringBuilder strHTML = new StringBuilder();
            strHTML.Append("<html><body><form ID=\"form1\">");
            strHTML.Append("<table>");

            string strRowText = "Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing Testing ";

            // Each of the five rows uses the same three cells: a 50-wide spacer, a 650-wide
            // content cell and another 50-wide spacer, for 750 across in all.
            strHTML.Append("<tr valign=middle>");
            strHTML.Append("<td width=50></td><td width=650>");

            strHTML.Append(strOpenSpan + "Objectives. </span>" + strRowText);


            strHTML.Append("</td><td width=50></td>");
            strHTML.Append("</tr><br>");


            strHTML.Append("<tr valign=middle>");
            strHTML.Append("<td width=50></td><td width=650>");

            strHTML.Append(strOpenSpan + "Metrics. </span>" + strRowText);


            strHTML.Append("</td><td width=50></td>");
            strHTML.Append("</tr><br>");

            strHTML.Append("<tr valign=middle>");
            strHTML.Append("<td width=50></td><td width=650>");

            strHTML.Append(strOpenSpan + "Payoffs. </span>" + strRowText);


            strHTML.Append("</td><td width=50></td>");
            strHTML.Append("</tr><br>");

            strHTML.Append("<tr valign=middle>");
            strHTML.Append("<td width=50></td><td width=650>");

            strHTML.Append(strOpenSpan + "Challenges. </span>" + strRowText);


            strHTML.Append("</td><td width=50></td>");
            strHTML.Append("</tr><br>");

            strHTML.Append("<tr valign=middle>");
            strHTML.Append("<td width=50></td><td width=650>");

            strHTML.Append(strOpenSpan + "Milestones. </span>" + strRowText);


            strHTML.Append("</td><td width=50></td>");
            strHTML.Append("</tr><br>");


            strHTML.Append("</table><br>");

            strHTML.Append("<table><tr><td>WWWWWWWWWWWWWWWWWWWWWWWWWWWWWWW</td></tr></table>");


            strHTML.Append("</form></body></html>");

            return strHTML.ToString();
        }
        private System.Drawing.Bitmap CreateBitmap(string strHTML)
        {
            HTMLUIControl ctlHtmlUI = new HTMLUIControl();
            // Parsing and layout happen here, and the next line sizes the client area to the
            // laid-out RenderRoot so the whole content, not a visible window, is measured.
            ctlHtmlUI.LoadFromString(strHTML);
            InputHTML document = ctlHtmlUI.Document as InputHTML;
            document.ClientSize = ctlHtmlUI.Document.RenderRoot.Size;

            return LoadFinished(document);
        }
        private System.Drawing.Bitmap LoadFinished(InputHTML document)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            // The bitmap size comes straight from the layout. A zero width or height makes the
            // Bitmap constructor throw ArgumentException.
            int width = document.RenderRoot.Size.Width;
            int height = document.RenderRoot.Size.Height;
            Bitmap bitmap = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(bitmap);

            // A new Bitmap starts out transparent, so the window background colour is painted
            // first to give the PDF image an opaque backdrop.
            graphics.FillRectangle(System.Drawing.SystemBrushes.Window, 0, 0, width, height);
            System.Windows.Forms.PaintEventArgs args = new System.Windows.Forms.PaintEventArgs(
                graphics, new Rectangle(0, 0, width, height));

            // Margins are negated so the content's top-left corner lands at the bitmap's origin.
            // For example, a left margin of 10 gives an x of -10.
            Point location = new Point(-document.Margins.Left, -document.Margins.Top);
            // The current ClientSize is saved and then widened to the full render size only for
            // the Draw call. It is restored afterwards so the document is left as it was found.
            System.Drawing.Size size = document.ClientSize;
            document.ClientSize = document.RenderRoot.Size;
            document.Draw(args, location);
            // Only the Graphics is disposed here. The returned bitmap belongs to the caller, which
            // disposes it in Page_Load.
            graphics.Dispose();
            document.ClientSize = size;

            return bitmap;
        }
        private void pdfDoc_PageCreated(object sender, PageCreatedEventArgs args)
        {
            int pageHeight = Convert.ToInt32(args.Page.Size.Height);
        }
        #endregion
        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit, so the Load and PageCreated handlers
            // are attached before the page lifecycle reaches Load.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.pdfDoc.PageCreated += new Syncfusion.Pdf.PageCreatedEventHandler(this.pdfDoc_PageCreated);
        }
        #endregion
    }
}
