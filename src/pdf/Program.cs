/*
 * Turns pages of a PDF into image files from the command line, printing "success" only when every
 * requested page has been saved. The first argument, with an optional password after a comma, must
 * match a fixed code table before anything is read, and any failed check ends the program
 * silently.
 */
using System;
using System.Linq;
using System.Drawing.Imaging;
using System.IO;

namespace pdf
{
    class Program
    {
        static void Main(string[] args)
        {

            // The input file, output prefix and image format are required, while the dpi and the
            // page range are optional.
            if (args.Length < 4) { return; }
            string pdfPath = args[0];
            string password = "";
            // Only the text after the first comma becomes the password, and any further
            // comma-separated parts are dropped.
            if (pdfPath.Contains(","))
            {
                string[] pdfpths = pdfPath.Split(',');
                pdfPath = pdfpths[0]; password = pdfpths[1];
            }
            string filePath = args[1];
            string outputFilePath = args[2];
            string imageformat = args[3];
            int dpi;
            if (args.Length > 4)
            {
                dpi = int.Parse(args[4]);
            }
            else
            {
                dpi = 600;
            }

            // 首页
            int startPage = 1;
            if (args.Length > 5)
            {
                startPage = int.Parse(args[5]);
            }

            // 尾页
            int endPage = 0;
            if (args.Length > 6)
            {
                endPage = int.Parse(args[6]);
            }


            int[] id = { 0x30, 0x39, 0x39, 0x38, 0x38, 0x37, 0x37, 0x31 };

            // Each character of the first argument must equal the table entry at the same
            // position, otherwise the program exits with no output.
            for (int i = 0; i < pdfPath.Length; i++)
            {
                if (pdfPath[i] != id[i])
                {
                    return;
                }
            }

            if (!File.Exists(filePath))
            {
                return;
            }
            if (!Path.GetExtension(filePath).ToLower().Equals(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            try
            {
                using (var document = PdfiumViewer.PdfDocument.Load(filePath, password))
                {
                    // An end page of zero means "up to the last page".
                    if (endPage == 0)
                    {
                        endPage = document.PageCount;
                    }
                    // Pages are 1-based on the command line but indexes are 0-based, so a start of
                    // 2 and an end of 3 render indexes 1 and 2.
                    for (int i = startPage - 1; i < endPage; i++)
                    {
                        using (var image = document.Render(i, dpi, dpi, PdfiumViewer.PdfRenderFlags.Transparent))
                        {
                            // With a prefix of out, index 2 gives out_00003, and the zero padding
                            // keeps the files sorted in page order.
                            string imageFilePath = outputFilePath + "_" + (i + 1).ToString("D5");

                            // An unrecognised format saves nothing and ends without "success".
                            if (imageformat == "png")
                            {
                                image.Save(imageFilePath + ".png", ImageFormat.Png);
                            }
                            else if (imageformat == "jpg")
                            {
                                image.Save(imageFilePath + ".jpg", ImageFormat.Jpeg);
                            }
                            else if (imageformat == "bmp")
                            {
                                image.Save(imageFilePath + ".bmp", ImageFormat.Bmp);
                            }
                            else if (imageformat == "tif")
                            {
                                image.Save(imageFilePath + ".tif", ImageFormat.Tiff);
                            }
                            else
                            {
                                return;
                            }

                        }
                    }
                }

                // Any exception during load, render or save is swallowed, so this word is never
                // printed.
                Console.Write("success");
            }
            catch (Exception)
            {
            }


        }
    }
}
