/*
 * Lists btype rows that the signed-in user may manage, and pushes or removes them through
 * WDAppUtils. Initialize registers BtypeInfoPagerDataSource under the list key of Context. The two
 * web methods pass the caller's ids or list straight to WDAppUtils and return its result.
 */
using System;
using System.Collections.Generic;
using AjaxPro;
using System.Data;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using System.Collections;

namespace CarpaServer.WdShop
{
    /// <summary>
    /// BTypeInfoSync
    /// </summary>
    public class BtypeInfoSyncService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["list"] = new BtypeInfoPagerDataSource(PageParams);
        }

        /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="typesid"></param>
        /// <returns></returns>
        [WebMethod]
        public bool DoSyncService(string typesid)
        {
            bool flag = true;

            // The initial true is always overwritten, so the caller gets exactly what WDAppUtils
            // reports.
            flag = WDAppUtils.BtypeInfoSync(typesid);

            return flag;
        }

        /// <summary>
        /// 删除同步好的数据
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        [WebMethod]
        public bool DoDelSyncService(IList list)
        {
            bool flag = true;

            flag = WDAppUtils.BtypeInfoDelSync(list);

            return flag;
        }
    }

    /// <summary>
    /// BTypeInfo分页
    /// </summary>
    [Serializable]
    public class BtypeInfoPagerDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="qeryParams"></param>
        public BtypeInfoPagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The signed-in user's id feeds F_GetAllManagerBaseTypeId in the join, so the rows
            // differ from user to user.
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);

            // Returns only rows where sonnum is 0, deleted is 0 and typeId starts with 00001.
            // isSync is a check mark when WdSyncFlag is 1, an empty string when it is 0, and NULL
            // for any other value.
            return dbHelper.ExecuteSQL("SELECT   "
            +"	B.typeId ,"
            +"	B.UserCode,"
            +"	B.FullName,"
            +"	B.Comment AS remark ,"
            +"	CASE B.WdSyncFlag WHEN 1 THEN '√'"
            +"						WHEN 0 THEN ''"
            +"		END AS isSync,"
            +"	Bid AS erpid"
            +" FROM dbo.btype AS B"
            +" INNER JOIN F_GetAllManagerBaseTypeId('',2,@OperatorID) F ON F.TypeId = B.typeId " 
            +" WHERE"
            +"	B.sonnum = 0"
            +"	AND B.deleted = 0"
            +"	AND B.typeId LIKE '00001%'");
        }

    }
}
