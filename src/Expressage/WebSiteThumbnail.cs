/*
 .NET获取网页快照
 该方法通过System.Threading.Thread类开启新的线程，实际做的操作抽取到_GenerateWebSiteThumbnailImage方法中，
 该方法中使用System.Windows.Forms.WebBrowser空间获取网页的快照图像。
 WebBrowser配合Graphics能够将网页生成完成为一张PNG图片
 注意：WebBrowser限制需在STA（单线程单元）下才能正常运行，所以采用多线程ApartmentState.STA方式
     */

using System;
using System.Threading;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing;

namespace CarpaServer.Expressage
{
    /// <summary>
    /// One instance renders one HTML string. The STA worker thread writes the resulting image into
    /// m_Bitmap, and GenerateWebSiteThumbnailImage reads it back after the thread has finished.
    /// </summary>
    public  class WebSiteThumbnail
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="htmlStr">要获得缩略图的HTML文本</param>
        /// <param name="BrowserWidth">网页宽度</param>
        /// <param name="BrowserHeight">网页高度</param>
        /// <param name="ThumbnailWidth">缩略图宽度</param>
        /// <param name="ThumbnailHeight">缩略图高度</param>
        public WebSiteThumbnail(string htmlStr, int BrowserWidth = 0, int BrowserHeight = 0, int ThumbnailWidth = 0, int ThumbnailHeight = 0)
        {
            this.htmlStr = htmlStr;
            this.m_BrowserHeight = BrowserHeight;
            this.m_BrowserWidth = BrowserWidth;
            this.m_ThumbnailWidth = ThumbnailWidth;
            this.m_ThumbnailHeight = ThumbnailHeight;
        }
        /// <summary>
        /// Convenience entry that builds an instance and runs the render on the calling thread's
        /// behalf; all four size arguments default to 0.
        /// </summary>
        public static Bitmap GetWebSiteThumbnail(string htmlStr, int BrowserWidth = 0, int BrowserHeight = 0, int ThumbnailWidth = 0, int ThumbnailHeight = 0)
        {
            WebSiteThumbnail wst = new WebSiteThumbnail(htmlStr, BrowserWidth, BrowserHeight, ThumbnailWidth, ThumbnailHeight);
            return wst.GenerateWebSiteThumbnailImage();
        }
        /// <summary>
        /// 采用多线程方式获取HTML文本快照
        /// </summary>
        /// <returns></returns>
        public Bitmap GenerateWebSiteThumbnailImage()
        {
            Thread m_thread = new Thread(this._GenerateWebSiteThumbnailImage);
            m_thread.SetApartmentState(ApartmentState.STA);
            m_thread.Start();
            // Join blocks until the STA thread finishes, so m_Bitmap has been set (or left null)
            // before it is returned.
            m_thread.Join();
            return this.m_Bitmap;
        }



        /// <summary>
        /// 实现获取指定宽度网页的高度，宽度，截取网页快照
        /// </summary>
        private void _GenerateWebSiteThumbnailImage()
        {
            WebBrowser m_oWebBrowser = new WebBrowser();
            //隐藏滚动条
            m_oWebBrowser.ScrollBarsEnabled = false;
            // Loading about:blank gives the control a blank document to open and write the HTML
            // into.
            m_oWebBrowser.Navigate("about:blank");
            m_oWebBrowser.Document.OpenNew(false);
            //用Write方法将htmlStr写入浏览器。
            htmlStr = htmlStr.Replace("0.916667px", "1px");
            htmlStr = htmlStr.Replace("font-size:9px","font-size:13px");
            htmlStr = htmlStr.Replace("font-size: 9px", "font-size: 13px");
            htmlStr = htmlStr.Replace("font-size:11px", "font-size:13px");
            htmlStr = htmlStr.Replace("font-size: 11px", "font-size: 13px");
            htmlStr = htmlStr.Replace("微软雅黑", "宋体");
            // The full adjusted HTML is logged at error level on every render.
            Carpa.Logging.Log.ErrorFormat("快递鸟传回来的图片，请拷贝另存为HTML：{0}",htmlStr);
            m_oWebBrowser.Document.Write(htmlStr);
            m_oWebBrowser.Refresh();
            // The handler is attached only after Write and Refresh, so the completed event may
            // already have passed. The null check after the wait loop calls the handler directly
            // to cover that case.
            m_oWebBrowser.DocumentCompleted +=new WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted);
            // DoEvents pumps messages on this STA thread until the control reports Complete; the
            // loop has no time limit.
            while (m_oWebBrowser.ReadyState != WebBrowserReadyState.Complete)
                Application.DoEvents();
            if (m_Bitmap == null)
                WebBrowser_DocumentCompleted(m_oWebBrowser, null);
            // The control is disposed only after the image has been drawn; m_Bitmap is a separate
            // object and stays valid.
            m_oWebBrowser.Dispose();
        }

        /// <summary>
        /// 程序创建的网页已载入完成事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            WebBrowser m_oWebBrowser  = (WebBrowser)sender;
            // The size comes from the body's scroll rectangle. If its height is 0, the parent
            // element's scroll rectangle is used instead. The browser is resized to that size so
            // the whole page fits in one capture.
            Rectangle rec = m_oWebBrowser.Document.Body.ScrollRectangle;
            int iWidth = 0;
            int iHeight = 0;
            //获取网页高度和宽度
            if (rec.Height != 0)
            {
                iWidth = rec.Width;
                iHeight = rec.Height;
                m_oWebBrowser.Width = iWidth;
                m_oWebBrowser.Height = iHeight;
            }
            else
            {
                rec = m_oWebBrowser.Document.Body.Parent.ScrollRectangle;
                iWidth = rec.Width;
                iHeight = rec.Height;
                m_oWebBrowser.Width = iWidth;
                m_oWebBrowser.Height = iHeight;
            }


            //将网页绘制在图像中
            m_Bitmap = new Bitmap(m_oWebBrowser.Bounds.Width, m_oWebBrowser.Bounds.Height);//<生成图像
            m_oWebBrowser.BringToFront();
            // The control is drawn at its resized bounds into a bitmap of the same width and
            // height.
            m_oWebBrowser.DrawToBitmap(m_Bitmap, m_oWebBrowser.Bounds);
        }


        /// <summary>
        /// The worker thread assigns this field, and it is read only after Join.
        /// </summary>
        private Bitmap m_Bitmap;
        /// <summary>
        /// 需要做缩略图的HTML片段
        /// </summary>
        private string htmlStr;  
        private int m_BrowserWidth;
        private int m_BrowserHeight;
        private int m_ThumbnailWidth;
        private int m_ThumbnailHeight;

    }
}
