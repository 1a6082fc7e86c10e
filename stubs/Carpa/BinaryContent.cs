// 替身：Carpa 框架的内容处理器 BinaryContent 与 FileContent（Carpa.Web.Script）：不经页面、直接以响应输出图片、文件等内容。
// 框架建处理器、调 Initialize，处理器写 Response；宿主把写出的内容与其 Content-Type 交给浏览器。
using System.Collections.Specialized;
using System.Web;

namespace Carpa.Web.Script
{
    public abstract class BinaryContent
    {
        public HttpContext HttpContext
        {
            get { return HttpContext.Current; }
        }

        public HttpRequest Request
        {
            get { return HttpContext.Request; }
        }

        public HttpResponse Response
        {
            get { return HttpContext.Response; }
        }

        /// <summary>请求的参数：查询串与表单</summary>
        public NameValueCollection RequestParams
        {
            get
            {
                NameValueCollection values = new NameValueCollection(Request.QueryString);
                values.Add(Request.Form);
                return values;
            }
        }

        public virtual void Initialize()
        {
        }

        /// <summary>让浏览器转到该地址（302）</summary>
        public void Redirect(string url)
        {
            Response.StatusCode = 302;
            Response.RedirectLocation = url;
        }

        /// <summary>输出完毕</summary>
        public void End()
        {
            Response.Flush();
        }
    }

    /// <summary>输出文件（下载）的内容处理器</summary>
    public abstract class FileContent : BinaryContent
    {
    }
}
