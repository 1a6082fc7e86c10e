/*
 * Runs a paged voucher query for the logged-in user through a stored procedure. The constructor
 * fills in default filter values. When showtype is 1, repeated bill numbers and zero debit or
 * credit totals are blanked before the rows are returned, and the summary columns follow the same
 * switch.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using Carpa.Core;
using System.IO.Compression;
using Carpa;

namespace CarpaServer.AC
{
    [Serializable]
    public class VoucherQueryDataSource : XWDbPagerDataSource
    {
        public VoucherQueryDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // The operator id is always overwritten with the current user, whatever the caller
            // passed.
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams.CheckSetValue("injournal", 0);
            if (!pageParams.ContainsKey("includesign")) queryParams["IncludeSign"] = 1;
            if (!pageParams.ContainsKey("isteller")) queryParams["isteller"] = 0;
            if (!pageParams.ContainsKey("customassistitem"))
            {
                queryParams["customassistitem"] = "";
            }
        }
        override protected DataTable DoQuery(DbHelper dbHelper)
        {
            try
            {
                if (AppUtils.productName == "V3")
                {
                    queryParams["stypeid"] = "00001";//未全部修改掉V3的默认账套
                    queryParams["stypeid1"] = "";
                }

                // ADO.NET counts this timeout in seconds, so the procedure may run up to 30
                // minutes.
                dbHelper.CommandTimeout = 1800;
                DataTable table = dbHelper.ExecuteProcedure("Web_AcVoucherQuery", queryParams);//凭证查询

                if (queryParams.GetValue<int>("showtype") == 1)
                {//采用ERP格式
                    if (table != null && table.Rows.Count > 0)
                    {
                        IHashObject ac = new HashObject();
                        // Only the first row of each billnumberid keeps its value, and later rows
                        // with the same id get DBNull, so ids A, A, B become A, null, B.
                        for (int i = 0; i < table.Rows.Count; i++)
                        {
                            if (ac.ContainsKey(table.Rows[i]["billnumberid"].ToString()))
                            {
                                table.Rows[i]["billnumberid"] = DBNull.Value;
                            }
                            else
                            {
                                ac.Add(table.Rows[i]["billnumberid"].ToString(), table.Rows[i]["billnumberid"].ToString());
                            }
                            // Zero is detected by text, so only "0.00" or "0" is blanked and a
                            // value printed as "0.0000" stays.
                            table.Rows[i]["fdebittotal"] = (table.Rows[i]["fdebittotal"].ToString() == "0.00" || table.Rows[i]["fdebittotal"].ToString() == "0") ? DBNull.Value : table.Rows[i]["fdebittotal"];
                            table.Rows[i]["fcredittotal"] = (table.Rows[i]["fcredittotal"].ToString() == "0.00" || table.Rows[i]["fcredittotal"].ToString() == "0") ? DBNull.Value : table.Rows[i]["fcredittotal"];
                        }
                    }
                }

                return table;
            }
            catch (Exception)
            {
                // Any failure from the query or the row formatting is replaced by this one
                // message.
                throw new Exception("所选择的凭证过多，请筛选后重试！");
            }
        }
        override public void AddSummaryItems(SummaryItemCollection items)
        {
            // These summary columns must match the layout that DoQuery produced for the same
            // showtype.
            if (queryParams.GetValue<int>("showtype") == 1)
            {//采用ERP格式
                items.Add("fdebittotal");
                items.Add("fcredittotal");
            }
            else
            {
                items.Add("totalfor");
            }
        }
    }

}
