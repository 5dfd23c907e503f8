// Stand-in for Syncfusion's HTML renderer (not served here, licence-bound): a plain class, no
// control and no display. It takes the HTML's text (tags stripped, entities decoded, a line break
// at each row or <br>), word-wraps it to a fixed width and paints it with System.Drawing.
using System;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.HTMLUI
{
    public class HTMLUIControl
    {
        public InputHTML Document { get; private set; }

        public void LoadFromString(string html)
        {
            string text = Regex.Replace(html, @"<(tr|br)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            Document = new InputHTML(text);
        }
    }

    public class RenderElement
    {
        public Size Size { get; internal set; }
    }

    public class InputHTML
    {
        const int Width = 700;
        static readonly Font Font = new Font("Times New Roman", 12);
        readonly string text;

        internal InputHTML(string text)
        {
            this.text = text;
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
                RenderRoot.Size = new Size(Width, (int)Math.Ceiling(graphics.MeasureString(text, Font, Width).Height));
        }

        public Size ClientSize { get; set; }

        public RenderElement RenderRoot { get; } = new RenderElement();

        public Padding Margins { get; set; }

        public void Draw(PaintEventArgs e, Point location)
        {
            var bounds = new RectangleF(location.X + Margins.Left, location.Y + Margins.Top, Width, RenderRoot.Size.Height);
            e.Graphics.DrawString(text, Font, Brushes.Black, bounds);
        }
    }
}
