/*
 * Lists POS sale cash bills and splits each bill into one row per payment method actually used:
 * cash, bank card, advance receipt and stored-value card. The constructor defaults every filter
 * key to an empty string and adds the operator id. DoQuery then loads the main rows and looks up
 * each row's store retail configuration through GetCashRetail to name each payment account. It
 * builds a new table with three extra columns, saletype, saletotal and salecard. A bill with no
 * nonzero payment is copied through once.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Pose
{
    [Serializable]
    public class PosSaleCashMainDataSource : XWDbPagerDataSource
    {
        public PosSaleCashMainDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // CheckSetValue fills in a key only if the caller did not supply it, so the procedure
            // always receives every filter.
            queryParams.CheckSetValue("startdate", "");
            queryParams.CheckSetValue("enddate", "");
            queryParams.CheckSetValue("stypeid", "");
            queryParams.CheckSetValue("ktypeid", "");
            queryParams.CheckSetValue("posbillcode", "");
            queryParams.CheckSetValue("posbilltype", "");
            queryParams.CheckSetValue("ecashtypeid", "");
            queryParams.CheckSetValue("esaletypeid", "");
            queryParams.CheckSetValue("posname", "");


            queryParams["OperatorId"] = UserInfo.UserID;

        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt3 = new DataTable();
            DataTable dt = dbHelper.ExecuteProcedure("Gp_PosSaleCashListInfo", queryParams);//查询主表数据
            dt.Columns.Add("saletype", Type.GetType("System.String"));
            dt.Columns.Add("saletotal", Type.GetType("System.String"));
            dt.Columns.Add("salecard", Type.GetType("System.String"));
            // Clone copies the schema, including the three added columns, but no rows, so an empty
            // result still has the full column set.
            dt3 = dt.Clone();
            if (dt.Rows.Count != 0)
            {
               
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    // One configuration query runs for every main row; only its first row is read
                    // below.
                    DataTable dt1 = GetCashRetail(dr["stypeid"].ToString());//根据门店id查询零配置表
                    string vipcardcode = dr["vipcardcode"].ToString();
                    // The first nonzero payment of a bill carries a full copy of the source row.
                    // Later payment rows of the same bill get only saletype, saletotal and
                    // salecard, and their other columns stay empty. For example, cashsum 50 and
                    // creditsum 30 give two rows: a full row with the cash account name and 50,
                    // then a sparse row with the bank account name and 30.
                    if (Convert.ToDouble(dr["cashsum"]) != 0)//如果现金使用金额不等于零
                    {
                        DataRow drnew = dt3.NewRow();
                        foreach (DataColumn dc in dr.Table.Columns)//将除去零售配置字段外的列名和列值赋值到新的行
                        {
                            drnew[dc.ColumnName] = dr[dc.ColumnName];
                        }
                        // If the store has no retail configuration row, a fixed fallback text is
                        // shown instead of an account name.
                        drnew["saletype"] = dt1 != null && dt1.Rows.Count > 0 ? dt1.Rows[0]["cashfullname"].ToString() : "零售收银信息未配置";//将现金支付关联的付款方式名称赋值到新增字段上
                        drnew["saletotal"] = dr["cashsum"];//将使用金额赋值到新增字段上
                        drnew["salecard"] = "";

                       dt3.Rows.Add(drnew);//新行增加到行集合
                       // Marks the added row unchanged so the returned table carries no pending
                       // row state.
                       dt3.AcceptChanges();

                    }
                    if (Convert.ToDouble(dr["creditsum"]) != 0)//如果银行卡支付金额不等于零
                    {
                        DataRow drnew = dt3.NewRow();
                       
                        // Copy the bill's columns only when no cash row was written, so the bank
                        // row becomes the bill's full row.
                        if (Convert.ToDouble(dr["cashsum"]) == 0)//且现金支付金额等于零
                        {
                            foreach (DataColumn dc in dr.Table.Columns)//将除去零售配置字段外的列名和列值赋值到新的行
                            {
                                drnew[dc.ColumnName] = dr[dc.ColumnName];
                            }
                        }
                        drnew["saletype"] = dt1 != null && dt1.Rows.Count > 0 ? dt1.Rows[0]["bankfullname"].ToString() : "零售收银信息未配置";//将现金支付关联的付款方式名称赋值到新增字段上
                        drnew["saletotal"] = dr["creditsum"];//将使用金额赋值到新增字段上
                        drnew["salecard"] = "";

                        dt3.Rows.Add(drnew);
                        dt3.AcceptChanges();
                        
                    }
                    if (Convert.ToDouble(dr["replacecashsum"]) != 0)//如果预收支付金额不等于零
                    {
                        DataRow drnew = dt3.NewRow();
                        // The advance-receipt row is the full row only when both cash and card
                        // were zero.
                        if (Convert.ToDouble(dr["cashsum"]) == 0 && Convert.ToDouble(dr["creditsum"]) == 0)
                        {
                            foreach (DataColumn dc in dr.Table.Columns)//将除去零售配置字段外的列名和列值赋值到新的行
                            {
                                drnew[dc.ColumnName] = dr[dc.ColumnName];
                            }
                        }
                        drnew["saletype"] = dt1 != null && dt1.Rows.Count > 0 ? dt1.Rows[0]["ysfullname"].ToString() : "零售收银信息未配置";//将现金支付关联的付款方式名称赋值到新增字段上
                        drnew["saletotal"] = dr["replacecashsum"];//将使用金额赋值到新增字段上
                        drnew["salecard"] = "";
                        dt3.Rows.Add(drnew);
                        dt3.AcceptChanges();
                       
                    }
                    if (Convert.ToDouble(dr["saveaccountsum"]) != 0)//如果储值金额不等于零
                    {
                        DataRow drnew = dt3.NewRow();

                        // The stored-value row is the full row only when the three earlier
                        // payments were all zero.
                        if (Convert.ToDouble(dr["cashsum"]) == 0 && Convert.ToDouble(dr["creditsum"]) == 0 && Convert.ToDouble(dr["replacecashsum"]) == 0)
                        {
                            foreach (DataColumn dc in dr.Table.Columns)//将除去零售配置字段外的列名和列值赋值到新的行
                            {
                                drnew[dc.ColumnName] = dr[dc.ColumnName];
                            }
                        }
                        drnew["saletype"] = dt1 != null && dt1.Rows.Count > 0 ? dt1.Rows[0]["storecardfullname"].ToString() : "零售收银信息未配置";//将现金支付关联的付款方式名称赋值到新增字段上
                        drnew["saletotal"] = dr["saveaccountsum"];//将使用金额赋值到新增字段上
                        // Only the stored-value row records the member card code; every other
                        // payment row leaves salecard empty.
                        drnew["salecard"] = vipcardcode;
                        dt3.Rows.Add(drnew);
                        dt3.AcceptChanges();
                      
                    }
                    // A bill whose four payment sums are all zero still appears once as a full
                    // copy, with saletype and saletotal left empty.
                    if (Convert.ToDouble(dr["cashsum"]) == 0 && Convert.ToDouble(dr["creditsum"]) == 0 && Convert.ToDouble(dr["replacecashsum"]) == 0 && Convert.ToDouble(dr["saveaccountsum"]) == 0)
                    {
                        DataRow drnew = dt3.NewRow();
                        foreach (DataColumn dc in dr.Table.Columns)//将除去零售配置字段外的列名和列值赋值到新的行
                        {
                            drnew[dc.ColumnName] = dr[dc.ColumnName];
                        }
                        dt3.Rows.Add(drnew);
                        dt3.AcceptChanges();
                    }
                }
                
            }
            return dt3;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // These columns are totalled by the pager over the split rows. saletotal holds
            // per-method amounts, so its total does not double-count a bill paid two ways.
            items.Add("total");
            items.Add("saletotal");
            items.Add("retreplacecashsum");

        }


        /// <summary>
        /// 根据会员编号查询会员卡卡号
        /// </summary>
        /// <returns></returns>
        private string GetVipCardCode(string vipid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Single quotes are doubled before the id goes into the SQL literal.
                string sql = string.Format(@"select vipcardcode from nVipCardSign where VipCardID='{0}'", (vipid ?? "").Replace("'", "''"));
                // Returns an empty string when no card matches the id.
                return dbHelper.ExecuteScalerSQL(sql) != null ? dbHelper.ExecuteScalerSQL(sql).ToString() : "";
            }
        }
        /// <summary>
        /// 根据门店id查询该门店零售配置
        /// </summary>
        /// <returns></returns>
        private DataTable GetCashRetail(string stypeid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Each subquery turns an account id from PosRetailCash into its atype full name.
                // An id with no matching atype yields a null name, which becomes an empty string
                // when DoQuery calls ToString on it.
                string sql = string.Format(@"select (select fullname from atype where typeId=a.CashAtypeid) as cashfullname,
                                (select fullname from atype where typeId=a.BankAtypeid) as bankfullname,  
                                (select fullname from atype where typeId=a.YSAtypeid) as ysfullname,
                                (select fullname from atype where typeId=a.StoreCardAtypeid) as storecardfullname
                                from 
                                PosRetailCash a where a.stypeid='{0}'", (stypeid ?? "").Replace("'", "''"));
                return dbHelper.ExecuteSQL(sql);
            }
        }

    }


}
