/*
 * Serves a file named by the request's filename parameter as an Excel download. The name is
 * resolved against the site's base directory, checked to lie under it, and then written to the
 * response with attachment headers.
 */
using System;
using System.Web;
using System.IO;

using Carpa.Web.Script;
using LitJson;
using CarpaServer.Common.Enum;
using CarpaServer.Common.Attributes;

namespace CarpaServer.Vch
{
    public class ExplainExcelFileDownload : FileContent
    {

        public override void Initialize()
        {
            base.Initialize();

            FileInfo fileinfo = null;
            string fullname = RequestParams["filename"];
            string folder = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
            try
            {
                fileinfo = new FileInfo(Path.Combine(folder, fullname));
                // Path.Combine returns a rooted filename unchanged, and FileInfo resolves ".."
                // segments, so the folder prefix is tested on the resolved FullName.
                AppUtils.CheckError(!fileinfo.FullName.StartsWith(folder, StringComparison.OrdinalIgnoreCase), "只能下载站点目录下的文件");
                // The file name is URL-encoded so that non-ASCII names can be carried in the
                // header.
                Response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(fileinfo.Name));
                Response.AddHeader("Content-Length", fileinfo.Length.ToString());
                Response.ContentType = "application/ms-excel";
                Response.WriteFile(fileinfo.FullName);
                Response.End();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
