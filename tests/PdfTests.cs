/*
 * Tests pdf.exe end to end under Mono. Each test writes a three-page PDF with PDFsharp into one
 * temporary folder, then runs the program with a code or password argument, the PDF, an output
 * prefix, a format and a dpi. It then checks the files named after the prefix. A good run prints
 * "success"; a refused run must print nothing and leave no file.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Pdf;
using Xunit;

public class PdfTests
{
    /// <summary>
    /// A new GUID for each test run keeps files from earlier runs out of the counts; all tests of
    /// the class share this folder, so each test uses its own prefixes.
    /// </summary>
    static readonly string Dir = Path.Combine(Path.GetTempPath(), "pdf-tests-" + Guid.NewGuid().ToString("N"));

    // Pages of 200x100, 300x150 and 144x72 pt; with a user password when one is given.
    static string MakePdf(string name, string password = null)
    {
        Directory.CreateDirectory(Dir);
        var document = new PdfDocument();
        foreach (var (width, height) in new[] { (200, 100), (300, 150), (144, 72) })
        {
            PdfPage page = document.AddPage();
            page.Width = PdfSharp.Drawing.XUnit.FromPoint(width);
            page.Height = PdfSharp.Drawing.XUnit.FromPoint(height);
        }
        if (password != null)
            document.SecuritySettings.UserPassword = password;
        string path = Path.Combine(Dir, name);
        document.Save(path);
        return path;
    }

    // Runs the built pdf.exe under Mono as a user does; returns what it prints.
    static string Run(params string[] args)
    {
        // Quoting each argument makes an empty one, such as the blank code, still reach the
        // program as its own argument.
        var info = new ProcessStartInfo("mono", "pdf.exe " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
        {
            WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            UseShellExecute = false,
            RedirectStandardOutput = true
        };
        using (var process = Process.Start(info))
        {
            // Reading all output before waiting keeps the child from blocking on a full output
            // pipe.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    /// <summary>
    /// GetFiles takes a file-name pattern, so only the prefix's name is used, giving prefix_
    /// followed by anything inside Dir.
    /// </summary>
    static string[] Written(string prefix) => Directory.GetFiles(Dir, Path.GetFileName(prefix) + "_*");

    [Theory]
    [InlineData("png", "Png")]
    [InlineData("jpg", "Jpeg")]
    [InlineData("bmp", "Bmp")]
    [InlineData("tif", "Tiff")]
    public void RendersTheRangeOfPagesInTheFormatAndDpiAsked(string format, string imageFormat)
    {
        string pdf = MakePdf("pages.pdf"), prefix = Path.Combine(Dir, format);

        Assert.Equal("success", Run("", pdf, prefix, format, "144", "2", "0"));

        Assert.Equal(2, Written(prefix).Length);
        var expected = (ImageFormat)typeof(ImageFormat).GetProperty(imageFormat).GetValue(null);
        // Page 2 is 300 by 150 pt, so 144 dpi gives 600 by 300 pixels, and page 3 gives 288 by
        // 144; page 1 is not written, as the count of two files shows.
        foreach (var (page, width, height) in new[] { (2, 600, 300), (3, 288, 144) })
            using (var image = Image.FromFile(prefix + "_0000" + page + "." + format))
            {
                Assert.Equal(expected.Guid, image.RawFormat.Guid);
                Assert.Equal(new Size(width, height), image.Size);
            }
    }

    [Fact]
    public void RendersAPasswordProtectedPdfOnlyWithItsPassword()
    {
        string pdf = MakePdf("locked.pdf", "secret");

        Assert.Equal("", Run(",wrong", pdf, Path.Combine(Dir, "wrong"), "png"));
        Assert.Empty(Written(Path.Combine(Dir, "wrong")));

        // At 72 dpi points equal pixels, so page 1 of 200 by 100 pt gives 200 by 100 pixels, and
        // with no range all three pages are written.
        Assert.Equal("success", Run(",secret", pdf, Path.Combine(Dir, "locked"), "png", "72"));
        Assert.Equal(3, Written(Path.Combine(Dir, "locked")).Length);
        using (var image = Image.FromFile(Path.Combine(Dir, "locked_00001.png")))
            Assert.Equal(new Size(200, 100), image.Size);
    }

    [Theory]
    [InlineData("", "pages.pdf", "few", null, "")]
    [InlineData("x", "pages.pdf", "code", "png", "")]
    [InlineData("", "missing.pdf", "missing", "png", "")]
    [InlineData("", "pages.txt", "text", "png", "")]
    [InlineData("", "pages.pdf", "unknown", "gif", "")]
    public void RefusalsWriteNoFile(string code, string file, string prefix, string format, string output)
    {
        // The .txt file holds a valid PDF, so that case is refused for its name alone.
        File.Copy(MakePdf("pages.pdf"), Path.Combine(Dir, "pages.txt"), true);
        string[] args = { code, Path.Combine(Dir, file), Path.Combine(Dir, prefix), format, "72" };

        // With no format, only the first three arguments are passed.
        Assert.Equal(output, Run(format == null ? new[] { args[0], args[1], args[2] } : args));
        Assert.Empty(Written(Path.Combine(Dir, prefix)));
    }
}
