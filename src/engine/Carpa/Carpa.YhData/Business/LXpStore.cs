/*
 * Supplies a stock-quantity model with per-entry details and a paged data source listing leaf,
 * non-deleted stype rows, filtered by their IsUpLoad flag and optionally by a type id set that a
 * database function returns for the given stypeid and current user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Belvovel
{
    public class UploadSellerStockQtyModel
    {
        public ulong mid = 0;
        public decimal qty = 0;
        public decimal total = 0;
        public List<CarrierAPI.Entity.Quantity> details = new List<CarrierAPI.Entity.Quantity>();
    }


        /// <summary>
        /// 上传商品类型树dataSource
        /// </summary>
        [Serializable]
        public class UpLoadStypeDs : XWDbPagerDataSource
        {
            public UpLoadStypeDs(Carpa.Web.Script.IHashObject pageParams)
                : base(UserInfo.ConnectionString)
            {
                this.queryParams = pageParams;
                // Overwrites any OperatorID the caller passed with the logged-in user's id.
                queryParams["OperatorID"] = UserInfo.UserID;
            }

            protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
            {
                // A missing isrelation defaults to 0 and keeps only uploaded types; 1 keeps types
                // not uploaded, counting a null flag as not uploaded; other values add no filter.
                int isRelation = queryParams.GetValue<int>("isrelation");
                string stypeId = queryParams.GetValue<string>("stypeid");
                string sql = "select TypeId as stypeid,IsUpLoad from stype where sonnum = 0 and deleted = 0";
                // Single quotes are doubled so both values embed as SQL string literals.
                if (!string.IsNullOrEmpty(stypeId))
                    sql += string.Format(" and typeid in(SELECT typeid FROM F_GetAllManagerBaseTypeId('{0}',11,'{1}')) ",
                        stypeId.Replace("'", "''"), Convert.ToString(UserInfo.UserID).Replace("'", "''"));
                if (isRelation == 0)
                    sql += " AND IsUpLoad = 1 ";
                else if (isRelation == 1)
                    sql += " AND (IsUpLoad = 0 OR IsUpLoad IS NULL) ";
                return dbHelper.ExecuteSQL(sql);
            }

        }

        [Serializable]
        public class BindbtypeXWDbPagerDataProcessor : XWDbPagerDataProcessor
        {
            /// <summary>
            /// Does nothing after the join, so the joined table passes through unchanged.
            /// </summary>
            protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, System.Data.DataTable table)
            {

            }
        }
}
