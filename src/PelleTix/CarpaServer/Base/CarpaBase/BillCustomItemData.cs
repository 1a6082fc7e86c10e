/*
 * Feeds a pager grid with the values of one custom product item, read from multi-level reference
 * rows when customitemfrom is "1" or from base self-defined data when it is "0". DoQuery builds
 * the SQL from queryParams and lets AddValidByMoreCustom or AddValidByBaseCustom narrow it to
 * items with positive stock in GOODSSTOCKS_QTY. It may then call GetItemAccountqty to fill a
 * per-item book quantity before reshaping the rows into a display table. ExpandColumn reports
 * captions and data fields that match the columns DoQuery produces. Each builder appends SQL text
 * and binds parameters on the DbHelper that later runs it, so every appended @name needs its
 * AddParameter call.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.Web;
using CarpaServer.Service;
namespace CarpaServer.Base
{
    /// <summary>
    /// All request state lives in the inherited queryParams object, which the constructor fills and
    /// every method below reads.
    /// </summary>
    [Serializable]
    public class BillCustomItemData : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// The base data source gets UserInfo.ConnectionString, and the caller's parameters become
        /// queryParams. Nothing is checked here, so a missing key only surfaces later, when DoQuery
        /// or ExpandColumn reads it.
        /// </summary>
        public BillCustomItemData(IHashObject param)
            : base(UserInfo.ConnectionString)
        {
            base.queryParams = param;
        }
        #region 按多级参照-并带上验证
        /// <summary>
        /// 按多级参照-并带上验证
        /// </summary>
        /// <returns></returns>
        private string AddValidByMoreCustom(string sql, DbHelper dbHelper)
        {
            
            // The stock restriction applies only when alldata is not "1" and one of two pairs
            // holds: issale is "1" with no fullnamevalue, or isGridout and isshowaccountqty are
            // both "1". The pairs split that way because && binds tighter than ||. Otherwise the
            // SQL is returned unchanged and no parameters are bound.
            if (queryParams.GetValue<string>("alldata", "") != "1" && (queryParams.GetValue<string>("issale", "") == "1" && queryParams.GetValue<string>("fullnamevalue") == null || queryParams.GetValue<string>("isGridout", "") == "1"
                        && queryParams.GetValue<string>("isshowaccountqty", "") == "1"))
            {
                // Opens a subquery that keeps only rows whose id appears as ItemID in
                // GOODSSTOCKS_QTY with qty above zero for the typeid product. The closing
                // parenthesis is appended at the end of this block, so every filter added in
                // between extends the subquery's WHERE.
                sql = sql + " and id in (select gq.ItemID from GOODSSTOCKS_QTY gq where gq.qty > 0 and gq.ptypeid= @typeid";
                // The indexer yields null for an absent key, as the customitemfrom check in
                // DoQuery relies on, so a missing typeid makes this ToString call throw.
                dbHelper.AddParameter("@typeid", queryParams["typeid"].ToString());
                // Under Costing 3 the filter depends on goodsnumberprice. A price of 0 or -1, or
                // no price at all (which defaults to 0), filters by ktypeid and cargo only. Any
                // other price also pins producedate, validdate, goodsnumber and goodscostprice.
                if (SysData.Costing == 3)
                {
                    if (queryParams.GetValue<decimal>("goodsnumberprice", 0) == 0 || queryParams.GetValue<decimal>("goodsnumberprice", 0) == -1)
                    {
                        // ktypeid is compared only when it is non-empty; cargoid additionally
                        // needs UserConfig.mngcargospace to be on.
                        if (queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                        {
                            sql = sql + " and gq.ktypeid= @ktypeid";
                            dbHelper.AddParameter("@ktypeid", queryParams["ktypeid"].ToString());
                        }
                        if (queryParams.GetValue<string>("cargoid", "") != "" && queryParams.GetValue<string>("cargoid", "") != null && UserConfig.mngcargospace)
                        {
                            sql = sql + " and gq.cargoid= @cargoid";
                            dbHelper.AddParameter("@cargoid", queryParams["cargoid"].ToString());
                        }
                        // outcargoid also narrows gq.cargoid, but only when ismove is "1" and
                        // cargo space management is on. If cargoid passed its test as well, both
                        // equalities are ANDed onto the same column.
                        if (queryParams.GetValue<string>("ismove", "") == "1" && queryParams.GetValue<string>("outcargoid", "") != "" && queryParams.GetValue<string>("outcargoid", "") != null && UserConfig.mngcargospace)
                        {
                            sql = sql + " and gq.cargoid= @outcargoid";
                            dbHelper.AddParameter("@outcargoid", queryParams["outcargoid"].ToString());
                        }
                    }
                    else
                    {
                        if (queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                        {
                            sql = sql + " and gq.ktypeid= @ktypeid";
                            dbHelper.AddParameter("@ktypeid", queryParams["ktypeid"].ToString());
                        }
                        if (queryParams.GetValue<string>("cargoid", "") != "" && queryParams.GetValue<string>("cargoid", "") != null && UserConfig.mngcargospace)
                        {
                            sql = sql + " and gq.cargoid= @cargoid";
                            dbHelper.AddParameter("@cargoid", queryParams["cargoid"].ToString());
                        }
                        if (queryParams.GetValue<string>("ismove", "") == "1" && queryParams.GetValue<string>("outcargoid", "") != "" && queryParams.GetValue<string>("outcargoid", "") != null && UserConfig.mngcargospace)
                        {
                            sql = sql + " and gq.cargoid= @outcargoid";
                            dbHelper.AddParameter("@outcargoid", queryParams["outcargoid"].ToString());
                        }
                        // In this exact-match branch an empty producedate is not ignored: it
                        // becomes a literal comparison with '', so only stock rows with an empty
                        // producedate qualify. The same rule holds for validdate, goodsnumber and
                        // the cost price below.
                        if (queryParams.GetValue<string>("producedate", "") == "" || queryParams.GetValue<string>("producedate", "") == null)
                            sql = sql + " and gq.producedate= '' ";
                        else
                        {
                            sql = sql + " and gq.producedate= @producedate";
                            dbHelper.AddParameter("@producedate", queryParams["producedate"].ToString());
                        }
                        if (queryParams.GetValue<string>("validdate", "") == "" || queryParams.GetValue<string>("validdate", "") == null)
                            sql = sql + " and gq.validdate= ''";
                        else
                        {
                            sql = sql + " and gq.validdate= @validdate";
                            dbHelper.AddParameter("@validdate", queryParams["validdate"].ToString());
                        }
                        if (queryParams.GetValue<string>("goodsnumber", "") == "" || queryParams.GetValue<string>("goodsnumber", "") == null)
                            sql = sql + " and gq.goodsnumber= ''";
                        else
                        {
                            sql = sql + " and gq.goodsnumber= @goodsnumber";
                            dbHelper.AddParameter("@goodsnumber", queryParams["goodsnumber"].ToString());
                        }
                        // Here goodsnumberprice is read as a string, while the branch test above
                        // read it as a decimal. A value such as "12.5" passes that test and is
                        // bound as text against goodscostprice.
                        if (queryParams.GetValue<string>("goodsnumberprice", "") == "" || queryParams.GetValue<string>("goodsnumberprice", "") == null)
                            sql = sql + " and gq.goodscostprice= '' ";
                        else
                        {
                            sql = sql + " and gq.goodscostprice= @goodsnumberprice";
                            dbHelper.AddParameter("@goodsnumberprice", queryParams["goodsnumberprice"].ToString());
                        }
                    }

                }
                else
                {
                    // For the other costing modes only ktypeid, the cargo fields and goodsnumber
                    // narrow the stock rows; dates and cost price are never compared.
                    if (queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                    {
                        sql = sql + " and gq.ktypeid= @ktypeid";
                        dbHelper.AddParameter("@ktypeid", queryParams["ktypeid"].ToString());
                    }
                    if (queryParams.GetValue<string>("cargoid", "") != "" && queryParams.GetValue<string>("cargoid", "") != null && UserConfig.mngcargospace)
                    {
                        sql = sql + " and gq.cargoid= @cargoid";
                        dbHelper.AddParameter("@cargoid", queryParams["cargoid"].ToString());
                    }
                    if (queryParams.GetValue<string>("ismove", "") == "1" && queryParams.GetValue<string>("outcargoid", "") != "" && queryParams.GetValue<string>("outcargoid", "") != null && UserConfig.mngcargospace)
                    {
                        sql = sql + " and gq.cargoid= @outcargoid";
                        dbHelper.AddParameter("@outcargoid", queryParams["outcargoid"].ToString());
                    }
                    // Unlike the Costing 3 branch, an empty goodsnumber adds no condition here, so
                    // stock of any goodsnumber counts.
                    if (queryParams.GetValue<string>("goodsnumber", "") != "" && queryParams.GetValue<string>("goodsnumber", "") != null)
                    {
                        sql = sql + " and gq.goodsnumber= @goodsnumber";
                        dbHelper.AddParameter("@goodsnumber", queryParams["goodsnumber"].ToString());
                    }
                }
                // Adds Iscombined = 1 inside the subquery and closes it; AddValidByBaseCustom
                // closes with 0 instead, which keeps the two kinds of item apart.
                sql += " and Iscombined = 1 )";
            }
            // Example: alldata absent, issale "1", no fullnamevalue, Costing not 3 and only
            // ktypeid set. The text then gains " and id in (select gq.ItemID ... gq.ptypeid=
            // @typeid and gq.ktypeid= @ktypeid and Iscombined = 1 )" and two parameters are bound.
            return sql;
        }
        #endregion
        #region 按基础自定义-并带上验证
        /// <summary>
        /// 按基础自定义-并带上验证
        /// </summary>
        /// <returns></returns>
        private string AddValidByBaseCustom(string sql, DbHelper dbHelper)
        {
            // Uses the same gate and filters as AddValidByMoreCustom, with three differences. The
            // subquery is matched against the outer _id column, as selected by DoQuery's base
            // query. It closes with Iscombined = 0. Outside Costing 3, the goodsnumber filter is
            // skipped when goodsnumberprice is "-1".
            if (queryParams.GetValue<string>("alldata", "") != "1" && (queryParams.GetValue<string>("issale", "") == "1" && queryParams.GetValue<string>("fullnamevalue") == null || queryParams.GetValue<string>("isGridout", "") == "1"
                        && queryParams.GetValue<string>("isshowaccountqty", "") == "1"))
            {
                sql = sql + " and _id in (select gq.ItemID from GOODSSTOCKS_QTY gq where gq.qty > 0 and gq.ptypeid= @typeid";
                dbHelper.AddParameter("@typeid", queryParams["typeid"].ToString());
                if (SysData.Costing == 3)
                {
                    if (queryParams.GetValue<decimal>("goodsnumberprice", 0) == 0 || queryParams.GetValue<decimal>("goodsnumberprice", 0) == -1)
                    {
                        if (queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                        {
                            sql = sql + " and gq.ktypeid= @ktypeid";
                            dbHelper.AddParameter("@ktypeid", queryParams["ktypeid"].ToString());
                        }
                        if (queryParams.GetValue<string>("cargoid", "") != "" && queryParams.GetValue<string>("cargoid", "") != null && UserConfig.mngcargospace)
                        {
                            sql = sql + " and gq.cargoid= @cargoid";
                            dbHelper.AddParameter("@cargoid", queryParams["cargoid"].ToString());
                        }
                        if (queryParams.GetValue<string>("ismove", "") == "1" && queryParams.GetValue<string>("outcargoid", "") != "" && queryParams.GetValue<string>("outcargoid", "") != null && UserConfig.mngcargospace)
                        {
                            sql = sql + " and gq.cargoid= @outcargoid";
                            dbHelper.AddParameter("@outcargoid", queryParams["outcargoid"].ToString());
                        }
                    }
                    else
                    {
                        if (queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                        {
                            sql = sql + " and gq.ktypeid= @ktypeid";
                            dbHelper.AddParameter("@ktypeid", queryParams["ktypeid"].ToString());
                        }
                        if (queryParams.GetValue<string>("cargoid", "") != "" && queryParams.GetValue<string>("cargoid", "") != null && UserConfig.mngcargospace)
                        {
                            sql = sql + " and gq.cargoid= @cargoid";
                            dbHelper.AddParameter("@cargoid", queryParams["cargoid"].ToString());
                        }
                        if (queryParams.GetValue<string>("ismove", "") == "1" && queryParams.GetValue<string>("outcargoid", "") != "" && queryParams.GetValue<string>("outcargoid", "") != null && UserConfig.mngcargospace)
                        {
                            sql = sql + " and gq.cargoid= @outcargoid";
                            dbHelper.AddParameter("@outcargoid", queryParams["outcargoid"].ToString());
                        }
                        if (queryParams.GetValue<string>("producedate", "") == "" || queryParams.GetValue<string>("producedate", "") == null)
                            sql = sql + " and gq.producedate= '' ";
                        else
                        {
                            sql = sql + " and gq.producedate= @producedate";
                            dbHelper.AddParameter("@producedate", queryParams["producedate"].ToString());
                        }
                        if (queryParams.GetValue<string>("validdate", "") == "" || queryParams.GetValue<string>("validdate", "") == null)
                            sql = sql + " and gq.validdate= ''";
                        else
                        {
                            sql = sql + " and gq.validdate= @validdate";
                            dbHelper.AddParameter("@validdate", queryParams["validdate"].ToString());
                        }
                        if (queryParams.GetValue<string>("goodsnumber", "") == "" || queryParams.GetValue<string>("goodsnumber", "") == null)
                            sql = sql + " and gq.goodsnumber= ''";
                        else
                        {
                            sql = sql + " and gq.goodsnumber= @goodsnumber";
                            dbHelper.AddParameter("@goodsnumber", queryParams["goodsnumber"].ToString());
                        }
                        if (queryParams.GetValue<string>("goodsnumberprice", "") == "" || queryParams.GetValue<string>("goodsnumberprice", "") == null)
                            sql = sql + " and gq.goodscostprice= '' ";
                        else
                        {
                            sql = sql + " and gq.goodscostprice= @goodsnumberprice";
                            dbHelper.AddParameter("@goodsnumberprice", queryParams["goodsnumberprice"].ToString());
                        }
                    }
                }
                else
                {
                    if (queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                    {
                        sql = sql + " and gq.ktypeid= @ktypeid";
                        dbHelper.AddParameter("@ktypeid", queryParams["ktypeid"].ToString());
                    }
                    if (queryParams.GetValue<string>("cargoid", "") != "" && queryParams.GetValue<string>("cargoid", "") != null && UserConfig.mngcargospace)
                    {
                        sql = sql + " and gq.cargoid= @cargoid";
                        dbHelper.AddParameter("@cargoid", queryParams["cargoid"].ToString());
                    }
                    if (queryParams.GetValue<string>("ismove", "") == "1" && queryParams.GetValue<string>("outcargoid", "") != "" && queryParams.GetValue<string>("outcargoid", "") != null && UserConfig.mngcargospace)
                    {
                        sql = sql + " and gq.cargoid= @outcargoid";
                        dbHelper.AddParameter("@outcargoid", queryParams["outcargoid"].ToString());
                    }
                    // A goodsnumberprice of exactly "-1" drops the goodsnumber condition, so stock
                    // of every goodsnumber counts toward the positive-quantity test.
                    if (queryParams.GetValue<string>("goodsnumber", "") != "" && queryParams.GetValue<string>("goodsnumber", "") != null && queryParams.GetValue<string>("goodsnumberprice", "") != "-1")
                    {
                        sql = sql + " and gq.goodsnumber= @goodsnumber";
                        dbHelper.AddParameter("@goodsnumber", queryParams["goodsnumber"].ToString());
                    }
                }
                // Iscombined = 0 restricts the subquery to base items, the counterpart of the 1
                // used for multi-level ones.
                sql += " and Iscombined = 0 )";
            }
            return sql;
        }
        #endregion
        /// <summary>
        /// 获取账面库存
        /// </summary>
        private DataTable GetItemAccountqty(DataTable table, int iscombined, DbHelper dbHelper)
        {            
            // Runs one SUM query per row and writes the total into that row's accountqty column,
            // changing the passed table and returning the same instance. The caller must already
            // have an accountqty column, which both DoQuery queries provide by casting '0.0000'.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                // ISNULL(SUM(...),0) makes an item with no stock rows report 0 instead of NULL,
                // and the CAST matches the NUMERIC(22,10) type of the placeholder column. The
                // "1=1" lets every later filter start with " and".
                string mysql = " SELECT CAST(ISNULL(SUM(gq.Qty),0) AS NUMERIC(22,10)) as acccount FROM GOODSSTOCKS_QTY gq where 1=1 ";
                // For Costing 3 the filters repeat those of the AddValid methods, so the sum
                // covers the same stock rows that made the item eligible.
                if (SysData.Costing == 3)
                {
                    if (queryParams.GetValue<decimal>("goodsnumberprice", 0) == 0 || queryParams.GetValue<decimal>("goodsnumberprice", 0) == -1)
                    {
                        if (queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                        {
                            mysql = mysql + " and gq.ktypeid= @ktypeid";
                            dbHelper.AddParameter("@ktypeid", queryParams["ktypeid"].ToString());
                        }
                        if (queryParams.GetValue<string>("cargoid", "") != "" && queryParams.GetValue<string>("cargoid", "") != null && UserConfig.mngcargospace)
                        {
                            mysql = mysql + " and gq.cargoid= @cargoid";
                            dbHelper.AddParameter("@cargoid", queryParams["cargoid"].ToString());
                        }
                        if (queryParams.GetValue<string>("ismove", "") == "1" && queryParams.GetValue<string>("outcargoid", "") != "" && queryParams.GetValue<string>("outcargoid", "") != null && UserConfig.mngcargospace)
                        {
                            mysql = mysql + " and gq.cargoid= @outcargoid";
                            dbHelper.AddParameter("@outcargoid", queryParams["outcargoid"].ToString());
                        }
                    }
                    else
                    {
                        if (queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                        {
                            mysql = mysql + " and gq.ktypeid= @ktypeid";
                            dbHelper.AddParameter("@ktypeid", queryParams["ktypeid"].ToString());
                        }
                        if (queryParams.GetValue<string>("cargoid", "") != "" && queryParams.GetValue<string>("cargoid", "") != null && UserConfig.mngcargospace)
                        {
                            mysql = mysql + " and gq.cargoid= @cargoid";
                            dbHelper.AddParameter("@cargoid", queryParams["cargoid"].ToString());
                        }
                        if (queryParams.GetValue<string>("ismove", "") == "1" && queryParams.GetValue<string>("outcargoid", "") != "" && queryParams.GetValue<string>("outcargoid", "") != null && UserConfig.mngcargospace)
                        {
                            mysql = mysql + " and gq.cargoid= @outcargoid";
                            dbHelper.AddParameter("@outcargoid", queryParams["outcargoid"].ToString());
                        }
                        if (queryParams.GetValue<string>("producedate", "") == "" || queryParams.GetValue<string>("producedate", "") == null)
                            mysql = mysql + " and gq.producedate= '' ";
                        else
                        {
                            mysql = mysql + " and gq.producedate= @producedate";
                            dbHelper.AddParameter("@producedate", queryParams["producedate"].ToString());
                        }
                        if (queryParams.GetValue<string>("validdate", "") == "" || queryParams.GetValue<string>("validdate", "") == null)
                            mysql = mysql + " and gq.validdate= ''";
                        else
                        {
                            mysql = mysql + " and gq.validdate= @validdate";
                            dbHelper.AddParameter("@validdate", queryParams["validdate"].ToString());
                        }
                        if (queryParams.GetValue<string>("goodsnumber", "") == "" || queryParams.GetValue<string>("goodsnumber", "") == null)
                            mysql = mysql + " and gq.goodsnumber= ''";
                        else
                        {
                            mysql = mysql + " and gq.goodsnumber= @goodsnumber";
                            dbHelper.AddParameter("@goodsnumber", queryParams["goodsnumber"].ToString());
                        }
                        if (queryParams.GetValue<string>("goodsnumberprice", "") == "" || queryParams.GetValue<string>("goodsnumberprice", "") == null)
                            mysql = mysql + " and gq.goodscostprice= '' ";
                        else
                        {
                            mysql = mysql + " and gq.goodscostprice= @goodsnumberprice";
                            dbHelper.AddParameter("@goodsnumberprice", queryParams["goodsnumberprice"].ToString());
                        }
                    }
                }
                else
                {
                    // Outside Costing 3, producedate and validdate are compared only when a
                    // goodsnumber filter is applied, and empty values add nothing instead of
                    // matching ''. A goodsnumberprice of "-1" skips all three, as in
                    // AddValidByBaseCustom.
                    if (!string.IsNullOrEmpty(queryParams.GetValue<string>("ktypeid", string.Empty)))
                    {
                        mysql = mysql + " and gq.ktypeid= @ktypeid";
                        dbHelper.AddParameter("@ktypeid", queryParams["ktypeid"].ToString());
                    }

                    if (!string.IsNullOrEmpty(queryParams.GetValue<string>("cargoid", string.Empty)) && UserConfig.mngcargospace)
                    {
                        mysql = mysql + " and gq.cargoid= @cargoid";
                        dbHelper.AddParameter("@cargoid", queryParams["cargoid"].ToString());
                    }

                    if (queryParams.GetValue<string>("ismove", "") == "1" && !string.IsNullOrEmpty(queryParams.GetValue<string>("outcargoid", string.Empty)) && UserConfig.mngcargospace)
                    {
                        mysql = mysql + " and gq.cargoid= @outcargoid";
                        dbHelper.AddParameter("@outcargoid", queryParams["outcargoid"].ToString());
                    }

                    if (!string.IsNullOrEmpty(queryParams.GetValue<string>("goodsnumber", string.Empty)) && queryParams.GetValue<string>("goodsnumberprice", "") != "-1")
                    {
                        mysql = mysql + " and gq.goodsnumber= @goodsnumber";
                        dbHelper.AddParameter("@goodsnumber", queryParams["goodsnumber"].ToString());

                        if (!string.IsNullOrEmpty(queryParams.GetValue<string>("producedate", string.Empty)))
                        {
                            mysql = mysql + " and gq.producedate= @producedate";
                            dbHelper.AddParameter("@producedate", queryParams["producedate"].ToString());
                        }
                        if (!string.IsNullOrEmpty(queryParams.GetValue<string>("validdate", string.Empty)))
                        {
                            mysql = mysql + " and gq.validdate= @validdate";
                            dbHelper.AddParameter("@validdate", queryParams["validdate"].ToString());
                        }
                    }
                }
                // The item id comes from the row's id column and the Iscombined flag from the
                // caller: 1 for multi-level rows, 0 for base rows. Example: row id 15 with
                // iscombined 0 ends the query with "gq.ItemID= 15  and gq.ptypeid= @typeid and
                // gq.Iscombined = 0".
                mysql = mysql + " and gq.ItemID= " + table.Rows[i]["id"].ToString()
                            + "  and gq.ptypeid= @typeid and gq.Iscombined = " + iscombined;
                // Every parameter, @typeid included, is bound again on each pass before that row's
                // query runs.
                dbHelper.AddParameter("@typeid", queryParams["typeid"].ToString());
                DataTable stocktable = dbHelper.ExecuteSQL(mysql);
                // An aggregate without GROUP BY returns one row, so this normally passes. The sum
                // is then formatted through DigitConfig.FormaDigit with the Qty digit setting
                // before it is stored.
                if (stocktable.Rows.Count > 0)
                {
                    table.Rows[i]["accountqty"] = DigitConfig.FormaDigit(Convert.ToDecimal(stocktable.Rows[0]["acccount"]), DigitType.Qty);
                }
            }
            return table;
        }
        /// <summary>
        /// Builds the grid table in two stages: a raw query over the source that customitemfrom
        /// selects, then a new DataTable whose columns are the item's display fields. Only "1" and
        /// "0" are handled; any other value returns a table with no columns. Empty params or a
        /// missing customitemfrom return an empty table before any query runs.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The authority is built from the current user and showaccountbill, read as an int and
            // turned into text. It is consulted through CanShow("accountqty") before any book
            // quantity column is produced.
            OperatorBillAuthority authority = new OperatorBillAuthority(UserInfo.UserID, Convert.ToString(queryParams.GetValue<int>("showaccountbill")));
            if (queryParams.Count == 0) return new DataTable();
            if (queryParams["customitemfrom"] == null) return new DataTable();
            DataTable newtable = new DataTable();
            switch (queryParams["customitemfrom"].ToString())
            {
                case "1":
                    // Multi-level rows carry ReferenId and Fullname as strings joined by 'я' and
                    // ','. accountqty starts as a zero placeholder of the NUMERIC type that
                    // GetItemAccountqty writes into.
                    string mysql = "select ReferenId,Fullname,id,CAST('0.0000' as NUMERIC(22,10)) as accountqty from CustomReferenceValue where itemsid=@customitemid";
                    dbHelper.AddParameter("@customitemid", queryParams["customitemid"].ToString());
                    if (queryParams.GetValue<string>("fullnamevalue") != null)
                    {
                        // '/' in fullnamevalue is turned into 'я' so the search text uses the
                        // separator stored in Fullname. The whole statement is replaced by a LIKE
                        // variant, while the @customitemid binding above still applies.
                        string fullname = queryParams.GetValue<string>("fullnamevalue").Replace('/', 'я');
                        mysql = "select ReferenId,Fullname,id,CAST('0.0000' as NUMERIC(22,10)) as accountqty from CustomReferenceValue where itemsid=@customitemid and Fullname like '%' + @fullname + '%' ";
                        dbHelper.AddParameter("@fullname", fullname);
                    }
                    // The stock gate is appended after any LIKE filter. When fullnamevalue is set,
                    // the issale half of the gate cannot fire, so only the
                    // isGridout/isshowaccountqty pair can still add it.
                    mysql = AddValidByMoreCustom(mysql, dbHelper);
                    DataTable mytable = dbHelper.ExecuteSQL(mysql);
                    // The book quantity is filled only when isshowaccountqty is 1, the operator
                    // may see accountqty, and ktypeid is non-empty. This three-part test is
                    // repeated wherever the 账面库存 column is created or filled. All copies must stay
                    // in step, or a write would hit a missing column.
                    if (queryParams.GetValue<int>("isshowaccountqty") == 1 && authority.CanShow("accountqty") && queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                        mytable = GetItemAccountqty(mytable, 1, dbHelper);
                    if (mytable.Rows.Count > 0)
                    {
                        // Column names come from the first row's ReferenId: its 'я'-separated ids
                        // become an IN list over xw_SelfDataType, so 3003я3004 becomes in
                        // (3003,3004). Each returned name becomes a column, and every later row is
                        // laid out against these columns.
                        mysql = "select a._id as [id] ,a.name as colname  from xw_SelfDataType a where a._Id in (" + mytable.Rows[0]["ReferenId"].ToString().Replace('я', ',') + ")";
                        DataTable coltable = dbHelper.ExecuteSQL(mysql);
                        // id and datafrom always come first, so the per-value columns start at
                        // index 2.
                        newtable.Columns.Add("id");
                        newtable.Columns.Add("datafrom");
                        foreach (DataRow row in coltable.Rows)
                        {
                            newtable.Columns.Add(row["colname"].ToString());
                        }
                        if (queryParams.GetValue<int>("isshowaccountqty") == 1 && authority.CanShow("accountqty") && queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                        {
                            DataColumn ck4 = new DataColumn();
                            ck4.ColumnName = "账面库存";
                            ck4.DataType = typeof(decimal);
                            newtable.Columns.Add(ck4);
                        }
                        for (int i = 0; i < mytable.Rows.Count; i++)
                        {
                            string strvalues = mytable.Rows[i]["ReferenId"].ToString().Replace('я', ',');//3003я3004,3004я3005

                            // A Fullname can hold several entries separated by ','. Each entry
                            // becomes its own output row sharing the source row's id, so one
                            // reference record may yield many grid rows.
                            string[] vbs = mytable.Rows[i]["Fullname"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string str in vbs)
                            {
                                // Values within an entry are split on 'я' and written from column
                                // 2 onwards. Example: Fullname "AяB,CяD" gives two rows, one with
                                // A and B in columns 2 and 3, the other with C and D. Empty pieces
                                // are dropped, so an entry with fewer values leaves the later
                                // columns null.
                                string[] myvalue = str.Split(new char[] { 'я' }, StringSplitOptions.RemoveEmptyEntries);
                                int j = 2;//从第二位开始 
                                DataRow datarow = newtable.NewRow();
                                foreach (string value in myvalue)
                                {
                                    // id and datafrom are set inside the value loop. An entry that
                                    // splits into no values still adds a row, but with both left
                                    // empty.
                                    datarow[0] = mytable.Rows[i]["id"].ToString();
                                    datarow[1] = queryParams["customitemfrom"].ToString();
                                    datarow[j] = value;

                                    // Every output row from the same source row gets that row's
                                    // single book quantity.
                                    if (queryParams.GetValue<int>("isshowaccountqty") == 1 && authority.CanShow("accountqty") && queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                                        datarow["账面库存"] = mytable.Rows[i]["accountqty"];

                                    j++;
                                }
                                newtable.Rows.Add(datarow);
                            }
                        }
                    }
                    else
                    {
                        // When nothing matches, the column layout is still built, this time from
                        // customPtypeItems.referenceidlist, so the grid keeps its headers with
                        // zero rows. If that lookup finds nothing too, the table has no columns.
                        mysql = "select  * from customPtypeItems where id=@customitemid";
                        dbHelper.AddParameter("@customitemid", queryParams["customitemid"].ToString());
                        DataTable table = dbHelper.ExecuteSQL(mysql);
                        if (table.Rows.Count > 0)
                        {
                            mysql = "select a._id as [id] ,a.name as colname  from xw_SelfDataType a where a._Id in (" + table.Rows[0]["referenceidlist"].ToString().Replace('я', ',') + ")";
                            DataTable coltable = dbHelper.ExecuteSQL(mysql);
                            newtable.Columns.Add("id");
                            newtable.Columns.Add("datafrom");
                            foreach (DataRow row in coltable.Rows)
                            {
                                newtable.Columns.Add(row["colname"].ToString());
                            }
                        }
                    }
                    break;
                // Base items come from non-deleted xw_SelfData rows of the requested DataTypeId,
                // excluding rows whose ParTypeId is 'root'. _id is also exposed as id, because
                // GetItemAccountqty reads row["id"].
                case "0":
                    //基础资料
                    mysql = "select _id,FullName,_id as id,CAST('0.0000' as NUMERIC(22,10)) as accountqty from xw_SelfData where Deleted=0 and ParTypeId <> 'root' and DataTypeId=@customitemid";
                    dbHelper.AddParameter("@customitemid", queryParams["customitemid"].ToString());
                    if (queryParams.GetValue<string>("fullnamevalue") != null)
                    {
                        mysql = "select _id,FullName,_id as id,CAST('0.0000' as NUMERIC(22,10)) as accountqty from xw_SelfData where Deleted=0 and ParTypeId <> 'root' and DataTypeId="
                            + "@customitemid and FullName like '%' + @fullname + '%'";
                        // Here fullnamevalue is bound as given, with no '/' replacement.
                        dbHelper.AddParameter("@fullname", queryParams["fullnamevalue"].ToString());
                    }

                    mysql = AddValidByBaseCustom(mysql, dbHelper);
                    DataTable table1 = dbHelper.ExecuteSQL(mysql);
                    if (queryParams.GetValue<int>("isshowaccountqty") == 1 && authority.CanShow("accountqty") && queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                        table1 = GetItemAccountqty(table1, 0, dbHelper);
                    if (table1.Rows.Count > 0)
                    {
                        // Base rows get one value column named by customitemname, followed by
                        // cargoid and cargofullname, which are filled from GetDefaultCargo.
                        newtable.Columns.Add("id");
                        newtable.Columns.Add("datafrom");
                        // customitemname is required for case "0": it names the value column here
                        // and is read again with ToString for every row, so a missing entry
                        // throws.
                        newtable.Columns.Add(queryParams["customitemname"].ToString());
                        //添加默认值
                        newtable.Columns.Add("cargoid");
                        newtable.Columns.Add("cargofullname");

                        if (queryParams.GetValue<int>("isshowaccountqty") == 1 && authority.CanShow("accountqty") && queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                        {
                            DataColumn ck4 = new DataColumn();
                            ck4.ColumnName = "账面库存";
                            ck4.DataType = typeof(decimal);
                            newtable.Columns.Add(ck4);
                        }
                        for (int i = 0; i < table1.Rows.Count; i++)
                        {
                            DataRow datarow = newtable.NewRow();
                            datarow["id"] = table1.Rows[i]["_id"];
                            datarow["datafrom"] = queryParams["customitemfrom"].ToString();
                            datarow[queryParams["customitemname"].ToString()] = table1.Rows[i]["FullName"];

                            if (queryParams.GetValue<int>("isshowaccountqty") == 1 && authority.CanShow("accountqty") && queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                                datarow["账面库存"] = table1.Rows[i]["accountqty"];
                            //添加默认值
                            IHashObject obj = GetDefaultCargo(queryParams.GetValue<string>("ktypeid", ""));
                            // GetDefaultCargo runs once per row with the same ktypeid, opening its
                            // own DbHelper each time, so every row gets identical cargo values.
                            // With no matching cargo both fields fall back to "".
                            datarow["cargoid"] = obj.GetValue<string>("cargoid", "");
                            datarow["cargofullname"] = obj.GetValue<string>("fullname", "");

                            newtable.Rows.Add(datarow);
                        }
                    }
                    else
                    {
                        // With no base rows the table exposes only the value column, without id or
                        // datafrom, so the grid still has a header.
                        newtable.Columns.Add(queryParams["customitemname"].ToString());
                    }
                    break;
            }
            return newtable;
        }
        /// <summary>
        /// Looks up the cargo for a ktypeid, preferring the non-deleted row flagged IsDefault and
        /// otherwise taking the first non-deleted row the second query returns. The result holds
        /// cargoid parsed to int and fullname trimmed. When neither query returns a row the object
        /// is empty and callers use their own defaults. Its own DbHelper keeps its parameters apart
        /// from the query DoQuery is building.
        /// </summary>
        public IHashObject GetDefaultCargo(string ktypeid)
        {
            IHashObject obj = new HashObject();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@KtypeId", ktypeid);
                string sql = "SELECT CargoID,FullName FROM CargoType WHERE KtypeID = @KtypeId AND IsDefault = 1 AND deleted = 0";

                DataRow row = dbHelper.ExecuteFirstRowSQL(sql);
                if (row != null)
                {
                    // int.Parse after Trim means a CargoID that does not parse as an integer
                    // throws.
                    obj["cargoid"] = int.Parse(row["CargoID"].ToString().Trim());
                    obj["fullname"] = row["FullName"].ToString().Trim();
                }
                else
                {
                    // The fallback drops the IsDefault test but keeps deleted = 0. There is no
                    // ORDER BY, so when several cargoes match, this query does not fix which one
                    // is returned.
                    dbHelper.AddParameter("@KtypeId", ktypeid);
                    sql = "SELECT CargoID,FullName FROM CargoType WHERE KtypeID = @KtypeId AND deleted = 0";
                    row = dbHelper.ExecuteFirstRowSQL(sql);
                    if (row != null)
                    {
                        obj["cargoid"] = int.Parse(row["CargoID"].ToString().Trim());
                        obj["fullname"] = row["FullName"].ToString().Trim();
                    } 
                }
            }

            return obj;
        }

        #region IPagerDataColumnExpand 成员

        /// <summary>
        /// Describes the grid columns for the current parameters under the name "customitem",
        /// adding each caption together with a data field of the same text. Those field names must
        /// equal the column names DoQuery creates. With empty params or no customitemfrom it
        /// returns without changing info.
        /// </summary>
        public void ExpandColumn(ColumnExpandInfo info)
        {
            if (queryParams.Count == 0) return;
            if (queryParams["customitemfrom"] == null) return;
            info.Name = "customitem";
            OperatorBillAuthority authority = new OperatorBillAuthority(UserInfo.UserID, Convert.ToString(queryParams.GetValue<int>("showaccountbill")));
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                switch (queryParams["customitemfrom"].ToString())
                {
                    case "1":
                        // For multi-level items the column names are read from the colname field
                        // of the table that PtypeCustomItemHelper.GetGridDataByID returns, queried
                        // through this method's own DbHelper.
                        CarpaServer.Common.PtypeCustomItemHelper helper = new CarpaServer.Common.PtypeCustomItemHelper(dbHelper);
                        DataTable table1 = helper.GetGridDataByID(queryParams["customitemid"].ToString());
                        foreach (DataRow row in table1.Rows)
                        {
                            info.Captions.Add(row["colname"].ToString());
                            info.DataFields.Add(row["colname"].ToString());
                        }
                        break;
                    // For base items one column named by customitemname is listed. 账面库存 is added
                    // under the same three-part test DoQuery uses when it adds that column.
                    case "0":
                        info.Captions.Add(queryParams["customitemname"].ToString());
                        info.DataFields.Add(queryParams["customitemname"].ToString());
                        if (queryParams.GetValue<int>("isshowaccountqty") == 1 && authority.CanShow("accountqty") && queryParams.GetValue<string>("ktypeid", "") != "" && queryParams.GetValue<string>("ktypeid", "") != null)
                        {
                            info.Captions.Add("账面库存");
                            info.DataFields.Add("账面库存");
                        }
                        break;
                }


            }
        }

        #endregion
    }
}
