/*
 * Serves the stock alarm settings grid through one of two query paths. With a non-empty querytype,
 * DoMutipleChoiceQuery builds SQL that expands the chosen product categories into all of their
 * leaf products. Otherwise the stored procedure Web_QueryStockAlarmData is called with code, name
 * and category filters. Both paths limit rows to products the operator may manage. AddSummaryItems
 * registers four totalled columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Carpa.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.Model;
using System.Data;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 库存预警设置数据源
    /// </summary>
    [Serializable]
    public class StockAlermSetDataSource : XWDbPagerDataSource
    {
        public StockAlermSetDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A PublicManPty of "00000" becomes an empty string before it is turned into the
            // category pattern.
            string xdbPtype = UserInfo.PublicManPty;
            if (UserInfo.PublicManPty == "00000")
                xdbPtype = "";
            string xdbKtype = UserInfo.PublicManKty;
            if (UserInfo.PublicManKty == "00000")
                xdbKtype = "";

            // Any non-empty querytype selects the multi-select path. That path does not use the
            // usercode, fullname or category filters.
            if ((this.queryParams as IDictionary<string, object>).ContainsKey("querytype"))
            {
                if (!string.IsNullOrEmpty((this.queryParams as IDictionary<string, object>)["querytype"].ToString()))
                {
                    return DoMutipleChoiceQuery(dbHelper);
                }
            }

            // A missing displaystop entry defaults to an empty string before it is made into a
            // pattern.
            dbHelper.AddParameter("@displaystop", AppUtils.GetDoubleLikeStr(this.queryParams.GetValue<string>("displaystop", "")));
            dbHelper.AddParameter("@usercode", AppUtils.GetDoubleLikeStr((this.queryParams as IDictionary<string, object>)["usercode"]));
            dbHelper.AddParameter("@fullname", AppUtils.GetDoubleLikeStr((this.queryParams as IDictionary<string, object>)["fullname"]));
            dbHelper.AddParameter("@ptypeid", LiWoSon.AppFunction.GetRightLikeStr(xdbPtype));
            dbHelper.AddParameter("@operatorid", UserInfo.UserID);
            return dbHelper.ExecuteProcedure("Web_QueryStockAlarmData");
        }

        /// <summary>
        /// 多选配件查询
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected DataTable DoMutipleChoiceQuery(DbHelper dbHelper)
        {
            // The recursive CTE temp starts from ptype rows and adds each row whose ParId is a
            // typeId already in temp. This collects whole subtrees. With no ptypeid, the anchor
            // takes every ptype row.
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("WITH temp AS( ");
            sqlBuilder.Append("SELECT * FROM dbo.ptype P");
            if ((this.queryParams as IDictionary<string, object>).ContainsKey("ptypeid"))
            {
                string ptypes = (this.queryParams as IDictionary<string, object>)["ptypeid"] as string;
                if (!string.IsNullOrEmpty(ptypes))
                {
                    // Each id is bound as its own parameter, so "A,B" produces "WHERE P.typeid in
                    // (@ptypeid0,@ptypeid1)". Ids are not trimmed, so "A, B" binds " B".
                    string[] ptypeIds = ptypes.Split(',');
                    List<string> ptypeParams = new List<string>();
                    for (int i = 0; i < ptypeIds.Length; i++)
                    {
                        string paramName = "@ptypeid" + i;
                        dbHelper.AddParameter(paramName, ptypeIds[i]);
                        ptypeParams.Add(paramName);
                    }
                    sqlBuilder.AppendFormat(" WHERE P.typeid in ({0}) ", string.Join(",", ptypeParams));
                }
            }
            sqlBuilder.Append(" UNION ALL SELECT b.* FROM temp a,ptype b WHERE b.ParId = a.typeId )");
            sqlBuilder.Append(" SELECT p.typeid,p.usercode,p.fullname,p.unit1,isNull(S.UplimitQty,0) as UplimitQty,");
            sqlBuilder.Append(" isNull(S.DownLimitQty,0) as DownLimitQty,isNull(S.OrderQty,0) as OrderQty,sum(isnull(G.Qty,0)) as sumqty");//库存数量
            // Products are read from ptype through IN, so a row that appears in temp more than
            // once still yields one product.
            sqlBuilder.Append(" FROM (SELECT * FROM dbo.ptype WHERE typeid IN (SELECT typeid FROM temp)) p");
            // Only alarm settings with KtypeId '00000' are joined. Products with no setting get
            // zero limits.
            sqlBuilder.Append(" left join StockAlarm S on P.typeId = S.PtypeId and S.KtypeId='00000' ");
            // sumqty adds every goodsstocks row of the product, and is 0 when there are none.
            sqlBuilder.Append(" left join goodsstocks G on P.typeId= G.PtypeId");
            // Only leaf products (sonnum = 0) are kept, excluding combination and service
            // products. The deleted flag is matched with LIKE against the displaystop pattern.
            sqlBuilder.Append(" WHERE p.sonnum = 0 and p.deleted LIKE @displaystop and p.iscombinationproduct = 0 and p.IsService = 0 ");
            sqlBuilder.Append(" and p.typeid in (select typeid from dbo.F_GetManPTypeAll(@operatorid))");
            sqlBuilder.Append(" group by p.typeid,p.usercode,p.fullname,p.unit1, UplimitQty,DownLimitQty,OrderQty order by P.usercode");
            // Both parameters are bound by name, so adding them after the SQL text is built works.
            dbHelper.AddParameter("@operatorid", UserInfo.UserID);
            dbHelper.AddParameter("@displaystop", AppUtils.GetDoubleLikeStr(this.queryParams.GetValue<string>("displaystop", "")));
            return dbHelper.ExecuteSQL(sqlBuilder.ToString());             
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // The four totals match the multi-select columns, with sumqty as the stock quantity.
            items.Add("sumqty");
            items.Add("upLimitqty");
            items.Add("downLimitqty");
            items.Add("orderqty");
        }
    }
}
