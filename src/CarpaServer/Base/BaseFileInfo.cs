/*
 * Form model for uploading an attachment to a basic-information record; the file field is marked
 * NotEmpty.
 */
using System;
using System.Web;

namespace CarpaServer.Base
{
    /// <summary>
    /// 基本信息附件上传的表单：文件、附件说明、所属基本信息
    /// </summary>
    public class BaseFileInfo
    {
        [Carpa.Web.Validation.Validators.NotEmpty]
        public HttpPostedFile fileImg;
        public String annexcomment;
        public String pid;
    }
}
