/*
 * Backs a page that uploads a file of coupon codes. SaveData checks the uploaded file, then reads
 * its whole content with the system default encoding and returns it as one string to the page. It
 * writes nothing itself.
 */
using System;
using Carpa.XiWa.Script;
using LiWoSon.Common.Erp;
using System.Data.SqlClient;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Web.Validation;
using System.IO;
using System.Text;
using Carpa.Web.Validation.Validators;
using System.Dynamic;
using System.Web;

namespace CarpaServer.Coupon
{
    [NeedLogin]
    public class MultInputCouponCodeService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        [WebMethod]
        public string SaveData(FileInfo fileInfo)
        {
            HttpPostedFile httpPostedFile = fileInfo.CodeFile;
            // Checks run in order, so a wrong extension is reported before an empty or oversized
            // file. The extension test ignores case, so "CODES.TXT" passes.
            AppUtils.CheckError(
                Path.GetExtension(httpPostedFile.FileName).ToLower() != ".txt" &&
                Path.GetExtension(httpPostedFile.FileName).ToLower() != ".dat", "请载入txt或者dat类型文件！");
            AppUtils.CheckError(httpPostedFile.ContentLength == 0, "上传的文件不存在或没有内容！");
            // The limit is 1,048,576 bytes; a file of exactly that size is accepted.
            AppUtils.CheckError(httpPostedFile.ContentLength > 1048576, "大小不能超过1M字节！");
            using (StreamReader reader = new StreamReader(httpPostedFile.InputStream, Encoding.Default))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Request shape bound from the page; only CodeFile, marked NotEmpty, is read by SaveData.
        /// </summary>
        public class FileInfo
        {
            public int Id { get; set; }
            public string Remark { get; set; }
            [NotEmpty]
            public HttpPostedFile CodeFile { get; set; }
        }
    }
}
