// 替身：厂商的 WmsTransfer 库——ERP 与 WMS（仓储管理系统，另一台服务器上的系统）交换资料与单据的客户端。
// 这里没有 WMS 服务器：要到 WMS 取的资料为空，要交给 WMS 的保存、同步与单据操作都答未成功（errorinfo 说明没有 WMS），登录得不到令牌。
using System.Collections;
using Carpa.Web.Script;

namespace WmsTransfer
{
    public static class WmsUtils
    {
        internal const string NoServer = "没有可连接的 WMS 服务器";

        internal static IHashObject Failure(string title)
        {
            IHashObject result = new HashObject();
            result["title"] = title;
            result["errorinfo"] = NoServer;
            return result;
        }

        /// <summary>WMS 的客户资料（与 ERP 对照用）</summary>
        public static IHashObjectList GetConsumerInfo(DbHelper dbHelper, int type) { return new HashObjectList(); }
        public static IHashObjectList GetItemInfo(DbHelper dbHelper, int type) { return new HashObjectList(); }
        public static IHashObjectList GetEmployeeInfo(DbHelper dbHelper, int type) { return new HashObjectList(); }
        public static IHashObjectList GetSupplierInfo(DbHelper dbHelper, int type) { return new HashObjectList(); }
        public static IHashObjectList GetStockInfo(DbHelper dbHelper, int type) { return new HashObjectList(); }
        public static IHashObjectList GetPtypeSKUInfo(DbHelper dbHelper, IHashObject par) { return new HashObjectList(); }

        /// <summary>把对照设置交给 WMS</summary>
        public static bool SaveConsumer(DbHelper dbHelper, IList list) { return false; }
        public static bool SaveItem(DbHelper dbHelper, IList list) { return false; }
        public static bool SaveEmployee(DbHelper dbHelper, IList list) { return false; }
        public static bool SaveSupplier(DbHelper dbHelper, IList list) { return false; }
        public static bool SaveStock(DbHelper dbHelper, IList list) { return false; }
        public static bool SavePtype(DbHelper dbHelper, IList list) { return false; }

        /// <summary>已与 WMS 对照的 ERP 资料（baseType：1 仓库、2 客户、6 商品……）</summary>
        public static IHashObjectList QueryLocaltionBaseInfo(DbHelper dbHelper, int baseType, int type) { return new HashObjectList(); }

        public static IHashObject DownLoadBill(DbHelper dbHelper, string connectionString, IHashObject par) { return Failure("下载单据"); }
        public static IHashObject DeleteDrafBill(DbHelper dbHelper, IHashObject par) { return Failure("删除草稿"); }
        public static IHashObject CreateErpDetailsBill(DbHelper dbHelper, string connectionString, IHashObject par) { return Failure("生成单据"); }

        /// <summary>绑定 WMS 账号</summary>
        public static IHashObject ProductBind(string companyName, string password, string userName, DbHelper dbHelper) { return Failure("账号绑定"); }

        /// <summary>登录 WMS 得到的令牌（接在登录地址之后）</summary>
        public static string Login(IHashObject account) { return string.Empty; }
    }
}

namespace WmsTransfer.BaseSync
{
    public static class WmsSyncDealInfo
    {
        public static IHashObject addEtypeInfo(DbHelper dbHelper, string typeIds) { return WmsUtils.Failure("职员同步"); }
        public static IHashObject addBtypeInfo(DbHelper dbHelper, string typeIds) { return WmsUtils.Failure("往来单位同步"); }
        public static IHashObject addKtypeInfo(DbHelper dbHelper, string typeIds) { return WmsUtils.Failure("仓库同步"); }
        public static IHashObject addPtypeInfo(DbHelper dbHelper, string typeIds) { return WmsUtils.Failure("商品同步"); }
        public static void delEtypeSync(DbHelper dbHelper, string typeIds) { }
        public static void delBtypeSync(DbHelper dbHelper, string typeIds) { }
        public static void delKtypeSync(DbHelper dbHelper, string typeIds) { }
        public static void delPtypeSync(DbHelper dbHelper, string typeIds) { }
        public static IHashObject GoodsStocksSync(DbHelper dbHelper) { return WmsUtils.Failure("库存同步"); }
    }
}
