/*
 * Fetches files and images through the host's content route and checks the bytes, headers and
 * status that reach the client. Stubbed tables stand in for the attachment store, while
 * explanation files come from real files written on disk.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using SqlServerStandIn;
using Xunit;

namespace CarpaServer.Tests
{
    /// <summary>Content handlers through the host's content route: what each writes reaches the browser with its headers</summary>
    [Collection("host")]
    public class ContentHandlerTests
    {
        private readonly HostClient host;

        public ContentHandlerTests(HostFixture fixture)
        {
            host = fixture.Host;
        }

        [Fact]
        public void AttachmentsDownloadFromTheirTableOrAnswerThatNoneIsThere()
        {
            byte[] data = { 1, 2, 3 };
            // The stub lambda reads this flag at each command, so flipping it later makes the same
            // stub return no attachment row without a new Reset.
            bool stored = true;
            RecordingFactory.Reset(c => c.Text.Contains("FROM [FileUpload]") && stored ? Tables.Of(new[] { "ID", "FileName", "FileType", "Size", "AttachDate", "Annexcomment", "Data", "ETypeId" },
                new object[] { 3, "报价 单.xls", "application/x-msexcel", 3, "2026-12-01", "", data, "00001" }) : null);
            host.Login("00001");
            HttpResponseMessage response = host.Get("CarpaServer.Base.FileDown/content?id=3");
            Assert.Equal(data, response.Content.ReadAsByteArrayAsync().Result);
            // The file name is sent UTF-8 URL-encoded, with its space becoming '+'.
            Assert.Equal("attachment; filename=%e6%8a%a5%e4%bb%b7+%e5%8d%95.xls", response.Content.Headers.GetValues("Content-Disposition").Single());
            // The id from the query string reaches the command as the string "3", and Single shows
            // that the download ran one command.
            Assert.Equal("3", RecordingFactory.Recorded.Single()["@id"]);

            stored = false;
            response = host.Get("CarpaServer.Base.FileDown/content?id=4");
            // With no row found, the handler answers 500 with its no-attachment message instead of
            // an empty file.
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Contains("无相关附件", response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void ExplanationFilesAndWebsiteImagesAnswerTheirBytes()
        {
            string file = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "explain.xls");
            File.WriteAllBytes(file, new byte[] { 9, 8, 7 });
            host.Login("00001");
            HttpResponseMessage response = host.Get("CarpaServer.Vch.ExplainExcelFileDownload/content?filename=" + WebUtility.UrlEncode(file));
            Assert.Equal(new byte[] { 9, 8, 7 }, response.Content.ReadAsByteArrayAsync().Result);
            Assert.Equal("application/ms-excel", response.Content.Headers.ContentType.MediaType);

            string outside = Path.GetTempFileName();
            File.WriteAllBytes(outside, new byte[] { 9, 8, 7 });
            // A file outside the application base directory is refused with 500, even though it
            // exists and holds the same bytes.
            response = host.Get("CarpaServer.Vch.ExplainExcelFileDownload/content?filename=" + WebUtility.UrlEncode(outside));
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.NotEqual(new byte[] { 9, 8, 7 }, response.Content.ReadAsByteArrayAsync().Result);

            // Unknown ids still get a 200 image, whose body starts with the PNG signature.
            response = host.Get("CarpaServer.Expressage.GetWLImage/content?htmlStrId=none&sessionId=none");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, response.Content.ReadAsByteArrayAsync().Result.Take(4).ToArray());
        }
    }
}
