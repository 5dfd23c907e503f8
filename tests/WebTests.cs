/*
 * Starts the site with host/start.sh on port 18080 and requests DTOPDF.aspx once the servers
 * listen. It checks that the answer is a download named Test.pdf with more than one page, and that
 * every page is 595 by 842 points.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using PdfSharp.Pdf.IO;
using Xunit;

public class WebTests
{
    [Fact]
    public async Task DTOPDFAnswersTheReportAsTestPdfOnA4Pages()
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        // Climbs from the test's output folder to the first folder holding host/start.sh. The
        // trailing slash is cut first, because GetDirectoryName of "/a/b/" gives "/a/b" itself.
        while (!File.Exists(Path.Combine(root, "host", "start.sh")))
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        var info = new ProcessStartInfo("bash", Path.Combine(root, "host", "start.sh")) { UseShellExecute = false };
        info.EnvironmentVariables["PORT"] = "18080";
        using (var host = Process.Start(info))
        using (var client = new HttpClient { Timeout = TimeSpan.FromMinutes(2) })
            try
            {
                // Until both servers listen, the request is refused or nginx answers 502.
                HttpResponseMessage response = null;
                // Makes at most 60 tries one second apart; a refused connection leaves the last
                // response as it was.
                for (int i = 0; i < 60 && (response == null || (int)response.StatusCode == 502); i++)
                {
                    await Task.Delay(1000);
                    try { response = await client.GetAsync("http://127.0.0.1:18080/DTOPDF.aspx"); }
                    catch (HttpRequestException) { }
                }

                Assert.Equal(200, (int)response.StatusCode);
                Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
                Assert.Equal("attachment; filename=Test.pdf", response.Content.Headers.GetValues("Content-Disposition").Single());
                var pdf = PdfReader.Open(new MemoryStream(await response.Content.ReadAsByteArrayAsync()), PdfDocumentOpenMode.Import);
                Assert.True(pdf.PageCount > 1);
                Assert.All(pdf.Pages.Cast<PdfSharp.Pdf.PdfPage>(), page => Assert.Equal((595, 842), ((int)page.Width.Point, (int)page.Height.Point)));
            }
            finally
            {
                // Stops the start script by its process id and waits for it to end, even when an
                // assertion has failed.
                Process.Start("kill", host.Id.ToString()).WaitForExit();
                host.WaitForExit();
            }
    }
}
