/*
 * Pages remote price records. DoQuery delegates the fetch to RemotePriceDataSourceHelper, and
 * DoAfterJoin rewrites the display columns of the returned rows, replacing 00000 ids with
 * catch-all labels and marking deleted entries. The constructor resets the filter keys before any
 * query can run.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.PriceProtect
{
    [Serializable]
    public class RemotePriceDataSource : XWDbPagerDataSource
    {
        public RemotePriceDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Each filter key is assigned outright, so values passed in pageParams for these keys
            // are cleared rather than kept.
            queryParams["usercode"] = "";
            queryParams["pfullname"] = "";//商品过滤
            queryParams["entrycode"] = "";
            queryParams["bfullname"] = "";
            queryParams["kfullname"] = "";
            queryParams["startdate"] = "";
            queryParams["enddate"] = "";
            queryParams["filterstatus"] = "";
            queryParams["unitsid"] = "";
        }

        //在sql查询出是否停用的标志，替换在这里
        protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, DataTable table)
        {
            // A null table is left untouched; otherwise every row is rewritten in place.
            if (table != null)
            {
                foreach (DataRow dr in table.Rows)
                {
                    // A row whose handler, customer or warehouse id is 00000 gets a catch-all
                    // label in the matching name column.
                    if (dr["etypeid"].ToString().ToLower() == "00000")
                    {
                        dr["etypeid_fullname"] = "全部经手人";
                    }

                    if (dr["btypeid"].ToString().ToLower() == "00000")
                    {
                        // The customer wording follows UserConfig.BtypeAll. When it is false, a
                        // 00000 row gets 所有客户 in both btypeid_fullname and bfullname; when it is
                        // true, the row gets 全部客户.
                        if (!UserConfig.BtypeAll)
                        {
                            dr["btypeid_fullname"] = "所有客户";
                            dr["bfullname"] = "所有客户";
                        }
                        else
                        {
                            dr["btypeid_fullname"] = "全部客户";
                            dr["bfullname"] = "全部客户";
                        }
                    }

                    if (dr["ktypeid"].ToString().ToLower() == "00000")
                    {
                        dr["ktypeid_fullname"] = "全部仓库";
                    }
                    //商品停用
                    if (Convert.ToBoolean(dr["pdeleted"]))
                    {
                        // The deleted flags are checked after the placeholder labels are set. A
                        // 00000 customer row flagged bdeleted therefore becomes 全部客户【已停用】 or
                        // 所有客户【已停用】, and bfullname never gets the suffix.
                        dr["ptypeid_fullname"] = dr["ptypeid_fullname"].ToString() + "【已停用】";
                    } if (Convert.ToBoolean(dr["bdeleted"]))
                    {
                        dr["btypeid_fullname"] = dr["btypeid_fullname"].ToString() + "【已停用】";
                    }
                    if (Convert.ToBoolean(dr["kdeleted"]))
                    {
                        dr["ktypeid_fullname"] = dr["ktypeid_fullname"].ToString() + "【已停用】";
                    } if (Convert.ToBoolean(dr["edeleted"]))
                    {
                        dr["etypeid_fullname"] = dr["etypeid_fullname"].ToString() + "【已停用】";
                    }
                }

            }
        }

        /// <summary>
        /// 获取分页数据
        /// </summary> 
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The helper gets this pager's dbHelper and builds the result from queryParams.
            RemotePriceDataSourceHelper h = new RemotePriceDataSourceHelper(dbHelper);
            return h.DoQuery(queryParams);
        }
    }
}
