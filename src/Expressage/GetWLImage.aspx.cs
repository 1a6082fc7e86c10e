/*
 * Returns an image rendered from HTML that was cached earlier for the session. The cache entry is
 * found through the htmlStrId and sessionId query-string values and is removed once read.
 * WebSiteThumbnail renders the HTML to a PNG, and its bytes are written to the response. Any
 * failure on this path instead sends images/notfound.png from the application base directory.
 * End() then finishes the response.
 */
using System;
using System.Collections.Generic;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Logging;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace CarpaServer.Expressage
{
    public class GetWLImage : Carpa.Web.Script.BinaryContent
    {
        public override void Initialize()
        {
            base.Initialize();
            Response.ContentType = "image/jpg,png";
            byte[] buffer;
            try
            {
                string resourceName = Request.QueryString["htmlStrId"];
                string sessionid = Request.QueryString["sessionId"];
                string htmlStr = SessionCacheManager.Get(sessionid, resourceName).ToString();
                // The entry is removed right after it is read, so the cached HTML serves only this
                // one request.
                SessionCacheManager.Remove(sessionid, resourceName);

                Bitmap bitmap = WebSiteThumbnail.GetWebSiteThumbnail(htmlStr);

                MemoryStream stream = new MemoryStream();
                bitmap.Save(stream, ImageFormat.Png);

                buffer = stream.ToArray();


                this.Response.OutputStream.Write(buffer, 0, buffer.Length);
            }
            catch
            {
                // The fallback reads the whole notfound.png into a buffer of the file's length and
                // writes it out as the reply.
                FileStream fileStream = System.IO.File.OpenRead(AppDomain.CurrentDomain.BaseDirectory + @"images/notfound.png");
                int imageByteSize = 0;
                imageByteSize = (int)fileStream.Length;
                buffer = new byte[imageByteSize];
                fileStream.Read(buffer, 0, imageByteSize);
                this.Response.OutputStream.Write(buffer, 0, buffer.Length);
            }
            this.End();
        }
    }
}
