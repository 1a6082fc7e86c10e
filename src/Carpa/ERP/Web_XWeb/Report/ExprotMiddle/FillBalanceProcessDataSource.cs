/*
 * Loads the rows that link one bill to its counterpart bills and adds two text columns for
 * display, masking them when cost-price viewing is not allowed. DoQuery picks one of three SQL
 * statements by balancetype and billtype, binds @billnumberid, appends completetotal2 and
 * totalinmoney2, then fills them row by row. AddSummaryItems repeats the same masking test over
 * QueryCache, so both totals are hidden as soon as any one row would be masked. ifCostLimit is
 * read once, when the data source is created.
 */
namespace CarpaServer.Vch
{
    using System;
    using System.Data;
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;

    [Serializable]
    public class FillBalanceProcessDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Taken from Limit.LIMIT_CHECKCOSTPRICE when the object is built; only when it is false
        /// can rows be masked.
        /// </summary>
        bool ifCostLimit = Limit.LIMIT_CHECKCOSTPRICE;

        public FillBalanceProcessDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Totals start visible, and one matching cached row is enough to mask both. With a
            // null QueryCache no row is checked, so the totals show.
            bool ifCanSee = true;
            if (!ifCostLimit)
            {
                if (QueryCache != null)
                    foreach (DataRow dr in QueryCache.Rows)
                    {
                        int billtype = Convert.ToInt32(dr["billtype"]);
                        // Same test DoQuery applies per row: the row has a completegoodtotal link
                        // (ifgoodsprocess is 1) and its billtype is in the listed set.
                        if ((int)dr["ifgoodsprocess"] == 1 && AppUtils.ListContains("34,6,145,161,404", billtype.ToString()))
                        {
                            ifCanSee = false;
                            break;
                        }
                    }
            }
            if (ifCanSee)
            {
                items.Add("completetotal2");
                items.Add("totalinmoney2");
            }
            else
            {
                // Passing "****" as the value shows that text in place of a computed sum.
                items.Add("completetotal2", "****");
                items.Add("totalinmoney2", "****");
            }
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string strsql = string.Empty;
            int balancetype = (int)queryParams["balancetype"];
            // balancetype 1 or 2 looks up rows by GoodsBillID in vWeb_SaleBuy_GatheringPay; any
            // other value looks them up by MoneyBillID in vWeb_GatheringPay_SaleBuy.
            if ((balancetype == 1) || (balancetype == 2))
            {
                #region //SaleBuy的单据
                // billtype 404 or 405 keeps only ComBillType 404 and 405; otherwise those two and
                // 423 to 426 are excluded. A missing billtype reads as -1, which matches neither,
                // so it takes the else branch.
                if (queryParams.ContainsKey("billtype") && (queryParams.GetValue<int>("billtype", -1).Equals(404) || queryParams.GetValue<int>("billtype", -1).Equals(405)))
                {
                    //并发现此传过来的单据编码为 货物单据编号字段
                    strsql = @"select a.MoneyBillID AS BillNumberID,a.*,case when exists(select TOP 1 1 from completegoodtotal where moneybillid=a.moneybillid and goodsbillid=a.goodsbillid) then 1 else 0 end as ifgoodsprocess, b.billname, a.ifyearbill
                    from vWeb_SaleBuy_GatheringPay a left join billname b on a.billtype = b.billtype where a.GoodsBillID=@billnumberid AND a.Draft =0 AND a.ComBillType IN (404,405)";
                }
                else
                {
                    strsql = @"select a.MoneyBillID AS BillNumberID,a.*,case when exists(select TOP 1 1 from completegoodtotal where moneybillid=a.moneybillid and goodsbillid=a.goodsbillid) then 1 else 0 end as ifgoodsprocess, b.billname, a.ifyearbill
                    from vWeb_SaleBuy_GatheringPay a left join billname b on a.billtype = b.billtype where a.GoodsBillID=@billnumberid AND a.Draft =0 AND a.ComBillType NOT IN (404,405,423,424,425,426)";
                }
                #endregion
            }
            else
            {
                #region //GatheringPay的单据
                // Here BillNumberID is aliased from GoodsBillID, and there is no Draft or
                // ComBillType filter.
                strsql = @"select a.GoodsBillID AS BillNumberID,a.*,case when exists(select TOP 1 1 from completegoodtotal where moneybillid=a.moneybillid and goodsbillid=a.goodsbillid) then 1 else 0 end as ifgoodsprocess, b.billname, a.ifyearbill
                    from vWeb_GatheringPay_SaleBuy a left join billname b on a.billtype = b.billtype where a.MoneyBillID=@billnumberid";
                #endregion
            }
            // All three statements use @billnumberid, so the parameter must be bound before
            // ExecuteSQL.
            dbHelper.AddParameter("@billnumberid", queryParams["billnumberid"]);
            string billnumberid = queryParams["billnumberid"].ToString();
            DataTable result = dbHelper.ExecuteSQL(strsql);
            // Neither column is given a DataType, so both default to string, which lets "****" and
            // formatted numbers share them.
            DataColumn dc = new DataColumn();
            DataColumn dc2 = new DataColumn();
            dc.ColumnName = "completetotal2";
            dc2.ColumnName = "totalinmoney2";
            result.Columns.Add(dc);
            result.Columns.Add(dc2);
            int billtype;
            foreach (DataRow db in result.Rows)
            {
                billtype = Convert.ToInt32(db["billtype"]);
                if (!ifCostLimit && (int)db["ifgoodsprocess"] == 1 && AppUtils.ListContains("34,6,145,161,404", billtype.ToString()))
                {
                    db["completetotal2"] = "****";
                    // Outside balancetype 1 and 2, totalinmoney2 is never set and stays DBNull on
                    // every row.
                    if ((balancetype == 1) || (balancetype == 2))
                    {
                        db["totalinmoney2"] = "****";
                    }
                }
                else
                {
                    // ncompletetotal is formatted with two decimals through
                    // AppUtils.FormatNumberZero; ntotalinmoney is handled the same way below.
                    db["completetotal2"] = AppUtils.FormatNumberZero(db["ncompletetotal"],2);
                    if ((balancetype == 1) || (balancetype == 2))
                    {
                        db["totalinmoney2"] = AppUtils.FormatNumberZero(db["ntotalinmoney"],2);
                    }
                }
            }
            return result;
        }
    }
}
