/*
 * Sends a stored attachment's raw bytes back as the HTTP response, chosen by the "id" query value.
 * Initialize reads "type": "omattachdown" hands off to ProcessOMAttach, which reads the
 * OMBillAttachFiles table. Any other value reads the FileUpload table, where "open" serves the
 * bytes inline under their stored file type and anything else forces a download under the
 * URL-encoded file name. Both paths report a missing row through AppUtils.CheckError and finish
 * with End().
 */
using System.Collections;
using System.Text;
using System.IO;
using System.Web;
using CarpaServer.Utils;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Base
{
    public class FileDown : FileContent
    {
        private static Hashtable mimeMap;
        public override void Initialize()
        {
            base.Initialize();
            string id = Request.QueryString["id"];
            string type = Request.QueryString["type"];
            // This is the default for download responses; only the "open" branch replaces it.
            Response.ContentType = "Application/Save";
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                if (type == "omattachdown")
                {
                    ProcessOMAttach(db, id);
                    // Returning here skips the End() below, which is why ProcessOMAttach calls
                    // End() itself.
                    return;
                }
                db.AddParameter("@id", id);
                DataRow row = db.ExecuteFirstRowSQL("SELECT top 1  [ID],[FileName],[FileType] ,[Size] ,[AttachDate],[Annexcomment],[Data] ,[ETypeId] FROM [FileUpload] where id=@id");
                if (row != null)
                {
                    if (type == "open")
                    {
                        Response.ContentType = row["filetype"].ToString();
                    }
                    else
                    {
                        Response.AppendHeader("content-disposition", "attachment; filename=" + UTF_FileName(row["FileName"].ToString()));
                    }
                    // Index 6 is [Data] in the SELECT column order, so reordering that column list
                    // changes which column is written.
                    Response.OutputStream.Write((byte[])row[6], 0, ((byte[])row[6]).Length);
                }
                else
                {
                    AppUtils.CheckError(true, "无相关附件，请确认后重试");
                }
            }
            End();
        }

        private void ProcessOMAttach(DbHelper db, string id)
        {
            db.AddParameter("@id", id);
            DataRow row = db.ExecuteFirstRowSQL(" select top 1 [Data],[FileName] from dbo.[OMBillAttachFiles] where id=@id ");
            if (row != null)
            {
                Response.AppendHeader("content-disposition", "attachment; filename=" + UTF_FileName(row["FileName"].ToString()));
                Response.OutputStream.Write((byte[])row[0], 0, ((byte[])row[0]).Length);
            }
            else
            {
                AppUtils.CheckError(true, "无相关附件，请确认后重试");
            }
            End();
        }

        private static string UTF_FileName(string filename)
        {
            // Encodes with UTF-8 so non-ASCII names fit in the header: each such character becomes
            // one %XX per UTF-8 byte, and a space becomes "+".
            return HttpUtility.UrlEncode(filename, Encoding.UTF8);
        }

        /// <summary>
        /// Maps a file extension to a MIME type from a static table filled on the first call, and
        /// falls back to "application/octet-stream". For example, "report.pdf" gives
        /// "application/pdf" and "a.bin" gives the fallback. Keys match case-sensitively, so
        /// "A.PDF" also gets the fallback.
        /// </summary>
        private static string GetContentType(string filename)
        {
            string ext = Path.GetExtension(filename);
            if (mimeMap == null)
            {
                mimeMap = new Hashtable();
                mimeMap[".txt"] = "text/html;  charset=gb2312";
                mimeMap[".sql"] = "text/html;  charset=gb2312";
                mimeMap[".htm"] = "text/html;  charset=gb2312";
                mimeMap[".html"] = "text/html  charset=gb2312;";
                mimeMap[".xml"] = "text/xml";
                mimeMap[".gif"] = "image/gif";
                mimeMap[".jpg"] = "image/jpeg";
                mimeMap[".jpeg"] = "image/jpeg";
                mimeMap[".png"] = "image/x-png";
                mimeMap[".bmp"] = "image/bmp";
                mimeMap[".js"] = "x-javascript";
                mimeMap[".css"] = "text/css";
                mimeMap[".zip"] = "application/x-zip-compressed";
                mimeMap[".gz"] = "application/x-gzip";
                mimeMap[".pdf"] = "application/pdf";
                mimeMap[".xls"] = "application/x-msexcel";
                mimeMap[".swf"] = "application/x-shockwave-flash";
                mimeMap[".mid"] = "audio/mid";
            }
            string value = (string)mimeMap[ext];
            return (value == null ? "application/octet-stream" : value);
        }

        
    }
}
