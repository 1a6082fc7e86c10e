/*
 * Backs the cargo type column selector. Initialize passes the ifmulti flag (default false) and a
 * paged data source to the page, and GetSingleOne looks up one entry. Both paths call the
 * Web_QueryCargoTypeColumnSelectorList procedure with the caller's parameters plus the current
 * user as operatorid.
 */
using System;
using Carpa.Web;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer;
using CarpaServer.Session;

namespace CarpaServer.Common
{
    [NeedLogin]
    public class CargoTypeColumnSelectorService : Carpa.Web.Ajax.PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.Context["ifMulti"] = this.PageParams.GetValue<bool>("ifmulti", false);
            this.Context["list"] = new CargoTypeColumnSelector(PageParams);
        }

        /// <summary>
        /// 根据传入的参数查询相应的货物类型信息
        /// </summary>
        /// <param name="par"></param>
        /// <returns></returns>
        [Carpa.Web.Ajax.WebMethod]
        [Carpa.Web.Ajax.NeedSyncProxy]
        public IHashObject GetSingleOne(IHashObject par)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                par["operatorid"] = UserInfo.UserID;
                IHashObjectList list = db.ProcedureSelect("Web_QueryCargoTypeColumnSelectorList", par);
                // A row is returned only when the procedure yields exactly one. Zero matches and
                // several matches both give null, so ambiguous input is treated like no match.
                if (list != null && list.Count == 1)
                    return list[0];
                else
                    return null;
            }
        }
    }

    [Serializable]
    public class CargoTypeColumnSelector : XWDbPagerDataSource
    {
        public CargoTypeColumnSelector(IHashObject pageParams)
            : base(CarpaServer.UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // queryParams refers to the same object as the page's PageParams, so this write is
            // also visible there.
            queryParams["operatorid"] = UserInfo.UserID;
            return AppUtilsFunction.ExecuteProcedure("Web_QueryCargoTypeColumnSelectorList", queryParams);
        }
    }
}
