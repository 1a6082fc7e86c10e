/*
 * Builds a payment QR code for a channel pre-order and serves related page calls. Initialize
 * fetches the pre-order by id. On a negative erpcode it fills the page context with an error
 * message and empty URLs. Otherwise it encodes the order's detail URL as a 200x200 QR image, saves
 * it as a PNG under data\PayBarcode in the application folder, and exposes its relative path and
 * the amount. getBarcodeAgain repeats the encode-and-save step for a string it is given, and
 * DeletePayBarcode removes such files. GetPreOrderStatus maps the remote status to a text and
 * stores the status code in BillIndex.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Utils;
using CarpaServer.Enum;
using Carpa.XiWa.Control;
using System.Data;
using Carpa.Web.Script;
using com.google.zxing;
using com.google.zxing.common;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web.Configuration;

namespace CarpaServer.WdShop
{
    [NeedLogin]
    public class PayBarcodeService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            #region 设置标题-底部页面
            // The id falls back to "0" when the page sends none; it is echoed in hidPreorderid so
            // later calls from the page can reuse it.
            string preorderid = PageParams.GetValue<string>("preorderid", "0");
            Context["preorderid"] = preorderid;//PageParams中传来。

            IHashObject preOrder = WdShopAPIforERP.GetPreOrderByOrderId(preorderid);
            // A missing erpcode counts as 0, so only an explicit negative code takes the error
            // branch.
            if (preOrder.GetValue<int>("erpcode", 0) < 0)
            {
                Context["PayBarcodeUrl"] = "";
                Context["total"] = 0m.ToTotalDiaplay() + " 元";
                Context["errmsg"] = "支付码获取失败！原因如下：\n\t" + preOrder["wdmessage"];
                Context["errshow"] = true;
                Context["codeshow"] = false;
                Context["DetailUrl"] = "";
                Context["enCodeString"] = "";
                Context["hidPreorderid"] = preorderid;
            }
            else
            {
                string enCodeString = preOrder.GetValue<string>("detailurl");
                MultiFormatWriter writer = new MultiFormatWriter();
                ByteMatrix matrix = writer.encode(enCodeString, BarcodeFormat.QR_CODE, 200, 200);
                Bitmap bmp = toBitmap(matrix);
                // The name joins the user id, the pre-order id and a timestamp, and stays relative
                // to BaseDirectory so it can be turned into a web path afterwards.
                string url = @"data\PayBarcode\pb" + UserInfo.UserID + preorderid + DateTime.Now.ToString("yyyyMMddhhmmmmssss") + ".png";
                // The folder is created on demand, because Bitmap.Save does not create missing
                // directories.
                if (!System.IO.Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + @"data\PayBarcode"))
                {
                    System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + @"data\PayBarcode");
                }
                bmp.Save(AppDomain.CurrentDomain.BaseDirectory + url);
                bmp.Dispose();
                // Backslashes become forward slashes for use as a URL path, e.g.
                // data\PayBarcode\pb... becomes data/PayBarcode/pb....
                Context["PayBarcodeUrl"] = url.Replace('\\', '/');
                // The total is divided by 100 before display: a stored 1250 is passed to
                // ToTotalDiaplay as 12.5, and a missing total shows as 0.
                Context["total"] = (preOrder.GetValue<decimal>("total", 0m) / 100).ToTotalDiaplay() + " 元";
                Context["errmsg"] = "支付码获取成功！";
                Context["errshow"] = false;
                Context["codeshow"] = true;
                Context["DetailUrl"] = enCodeString;
                Context["enCodeString"] = enCodeString;
                Context["hidPreorderid"] = preorderid;
            }
            #endregion
        }

        #region - 方法 -
        /// <summary>
        /// 30秒后再次获取支付码
        /// </summary>
        /// <param name="enCodeString"></param>
        /// <param name="preorderid">渠道单号</param>
        /// <returns>重取支付码</returns>
        [WebMethod]
        public string getBarcodeAgain(string enCodeString, string preorderid)
        {
            string url = @"";
            MultiFormatWriter writer = new MultiFormatWriter();
            ByteMatrix matrix = writer.encode(enCodeString, BarcodeFormat.QR_CODE, 200, 200);
            Bitmap bmp = toBitmap(matrix);
            // Path.GetFileName keeps only the last segment of preorderid, so "a\b" contributes
            // just "b" to the file name.
            url = @"data\PayBarcode\pb" + UserInfo.UserID + System.IO.Path.GetFileName(preorderid) + DateTime.Now.ToString("yyyyMMddhhmmmmssss") + ".png";
            if (!System.IO.Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + @"data\PayBarcode"))
            {
                System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + @"data\PayBarcode");
            }
            bmp.Save(AppDomain.CurrentDomain.BaseDirectory + url);
            url = url.Replace('\\', '/');
            return url;
        }

        #region - 历史订单详情：返回图片列表 - GetImgList -
        ///<summary>  
        ///  动态添加控件的方法 
        ///  url         图片所在详细路径  Base/GoodsImage.gspx?style=ptype&ptypeid=59442&orderid=1 
        ///  GetImgList  
        ///  XIHASH      返回类型只能用datatable返回
        ///</summary>  
        [NeedSyncProxy]
        [WebMethod]
        public DataTable GetImgList(string ptypeid)
        {
            // Only an empty string is replaced by the fixed id; null passes on unchanged.
            if (ptypeid == "")
            {
                ptypeid = "00025";
            }
            // Single quotes are doubled so the id stays inside the SQL string literal, e.g. O'1
            // becomes O''1.
            string safePtypeid = ptypeid == null ? null : ptypeid.Replace("'", "''");

            // Each url carries the current tick count, so the image urls differ from one call to
            // the next.
            String sqlState = "SELECT 'Base/GoodsImage.gspx?temp=" + DateTime.Now.Ticks + "&style=ptype&ptypeid='+PTypeID+'&orderid='+CAST(orderid AS VARCHAR(MAX))+'' as url,name,imgurl as onlyurl,orderid FROM dbo.PType_Picture WHERE PTypeID='" + safePtypeid + "'  order by OrderID ";

            DataTable dt = AppUtilsFunction.ExecuteSQL(sqlState);
            // With no pictures, a placeholder row is added so the caller always receives at least
            // one row.
            if (dt.Rows.Count == 0)
            {
                dt.Rows.Add("images/notfound.png", "未添加图片", "-11818");
            }
            return dt;
        }
        #endregion - 动态添加控件的方法 - GetImgList -

        /// <summary>
        /// Each matrix cell becomes one pixel of a bitmap of the same size; any cell whose value is
        /// not -1 gets the first colour, and -1 gets the second.
        /// </summary>
        public Bitmap toBitmap(ByteMatrix matrix)
        {
            int width = matrix.Width;
            int height = matrix.Height;
            Bitmap bmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    bmap.SetPixel(x, y, matrix.get_Renamed(x, y) != -1 ? ColorTranslator.FromHtml("0xFF000000") : ColorTranslator.FromHtml("0xFFFFFFFF"));
                }
            }
            return bmap;
        }
        #endregion

        /// <summary>
        /// 初始查询渠道订单状态
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        [NeedSyncProxy]
        public IHashObject GetPreOrderStatus(int billnumberid, string preorderid)
        {
            IHashObject preOrder = WdShopAPIforERP.GetPreOrderByOrderId(preorderid);
            // Statuses 0, 1, 2, -10 and -2 get a fixed text, and any other value gets the
            // unknown-status text.
            switch (preOrder.GetValue<int>("status"))
            {
                case 0:
                    preOrder["statusmsg"] = "未支付";
                    break;
                case 1:
                    preOrder["statusmsg"] = "待支付";
                    break;
                case 2:
                    preOrder["statusmsg"] = "已支付";
                    break;
                case -10:
                    preOrder["statusmsg"] = "订单已删除";
                    break;
                case -2:
                    preOrder["statusmsg"] = "交易关闭";
                    break;
                default:
                    preOrder["statusmsg"] = "未知状态";
                    break;
            }

            DbHelper dbHelper = AppUtils.CreateDbHelper();
            try
            {
                // The raw status code is written to the given bill even when it maps to the
                // unknown text; both values are ints, so the formatted SQL holds only numbers.
                dbHelper.ExecuteNonQuerySQL(string.Format("UPDATE dbo.BillIndex SET PreOrderStatus = {1} WHERE BillNumberId = {0}", billnumberid, preOrder.GetValue<int>("status")));
            }
            finally
            {
                // Dispose runs in finally, so the helper is released even if the update throws.
                if (dbHelper != null)
                    dbHelper.Dispose();
            }

            return preOrder;
        }

        [WebMethod]
        public void DeletePayBarcode(string payBarcodePath)
        {
            // Both paths go through GetFullPath, so ".." segments are resolved before the prefix
            // test; a path outside data\PayBarcode is silently ignored.
            string barcodeDir = System.IO.Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + @"data\PayBarcode\");
            string fullPath = System.IO.Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + payBarcodePath);
            if (fullPath.StartsWith(barcodeDir, StringComparison.OrdinalIgnoreCase))
            {
                System.IO.File.Delete(fullPath);
            }
        }
    }
}
