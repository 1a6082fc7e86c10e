/*
 * Runs the Web_ArApAnsiBill procedure through a DbHelper supplied by the caller and extends the
 * returned table with running balances. GetResultTable reads the opening ar, ap and pre totals,
 * plus their foreign-currency n-prefixed forms, from the query parameters. It then walks the rows
 * in the order the procedure returned them, adding up each row's add and reduce amounts. The
 * opening totals must already be in the parameters; ArApAnsiBillDataSource provides this by
 * sharing the page parameters filled from Gp_GetPreTotal.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Carpa.Web.Script;
using CarpaServer.Utils;

namespace CarpaServer.Account
{
	public class ArApAnsiBillDataSourceHelper
	{
		/// <summary>
		/// Owned by the caller: this class stores it but never disposes it.
		/// </summary>
		private DbHelper dbHelper;
        public ArApAnsiBillDataSourceHelper(DbHelper dbHelper)
        {
            this.dbHelper = dbHelper;
        }

        public DataTable DoQuery(IHashObject queryParams)
        {
            // The same queryParams hash serves both as the procedure input and as the source of
            // the opening totals that GetResultTable uses.
            return GetResultTable(dbHelper.ExecuteProcedure("Web_ArApAnsiBill", queryParams),queryParams);
        }

        /// <summary>
        /// 整理摘要和单号的显示格式
        /// </summary>
        private void HandBillType(decimal i, DataRow row, ref string stempBillnumberid, ref string billtype)
        {
            decimal countRowOfPage = UserInfo.UserDeRowCount;
            string billNumberID = row["billnumberid"].ToString();
            string billtypeStr = row["billtype"].ToString();

            if (row["redword"].ToString() != "0" || stempBillnumberid != billNumberID || billtypeStr != billtype)//序时同单号不同,肯定第一次显示
            {
                row["nbilldate"] = StringHelper.DateToStr(row["billdate"]);
                row["ncomment"] = row["comment"];
                row["nbillcode"] = row["billcode"];
                row["nbilltype"] = row["billtype"];
                row["nremark"] = row["remark"];
                row["nincomment"] = row["incomment"];
                stempBillnumberid = billNumberID;
                billtype = billtypeStr;
            }
            else if (row["redword"].ToString() == "0" && stempBillnumberid == billNumberID)//序时同单号,分页显示
            {
                if ((i % countRowOfPage) == 0)
                {
                    row["nbilldate"] = StringHelper.DateToStr(row["billdate"]);
                }
                else
                {
                    row["nbilldate"] = "";
                }
                if ((i % countRowOfPage) == 0)
                {
                    row["ncomment"] = row["comment"];
                    row["nbillcode"] = row["billcode"];
                    row["nbilltype"] = row["billtype"];
                    row["nremark"] = row["remark"];
                    row["nincomment"] = row["incomment"];
                }
                else
                {
                    row["ncomment"] = "";
                    row["nbillcode"] = "";
                    row["nbilltype"] = "";
                    row["nremark"] = "";
                    row["nincomment"] = "";
                }
            }
        }

        /// <summary>
        /// 附加摘要列、单号
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable GetResultTable(DataTable dt,IHashObject queryParams)
        {
            decimal i = new decimal(0);
            string stempBillnumberid = "";
            string billtype = "";
            // Opening balances are read without defaults; they are the values GetPreTotal stored
            // in the page parameters.
            decimal artotal = queryParams.GetValue<decimal>("artotal");
            decimal aptotal = queryParams.GetValue<decimal>("aptotal");
            decimal pretotal = queryParams.GetValue<decimal>("pretotal");


            decimal nartotal = queryParams.GetValue<decimal>("nartotal");
            decimal naptotal = queryParams.GetValue<decimal>("naptotal");
            decimal npretotal = queryParams.GetValue<decimal>("npretotal");

            // Cumulative receivable change, cumulative payable change and their difference in base
            // currency, carried from row to row.
            decimal decyszje = new decimal(0);
            decimal decyfzje = new decimal(0);
            decimal decyezje = new decimal(0);

            decimal tempaddzje = new decimal(0);
            decimal tempreducezje = new decimal(0);
            decimal tempaddzjf = new decimal(0);
            decimal tempreducezjf = new decimal(0);

            //外币
            decimal tempnaddzje = new decimal(0);
            decimal tempnreducezje = new decimal(0);
            decimal tempnaddzjf = new decimal(0);
            decimal tempnreducezjf = new decimal(0);

            // Foreign-currency counterparts of the three running sums above, kept separately from
            // the base amounts.
            decimal decnyszje = 0;
            decimal decnyfzje = 0;
            decimal decnyezje = 0;

            // Six decimal columns are appended for the base and foreign running balances. If the
            // procedure's table already has any of these names, Columns.Add throws.
            dt.Columns.Add("ystotal", typeof(decimal));
            dt.Columns.Add("yftotal", typeof(decimal));
            dt.Columns.Add("yetotal", typeof(decimal));

            dt.Columns.Add("nystotal", typeof(decimal));
            dt.Columns.Add("nyftotal", typeof(decimal));
            dt.Columns.Add("nyetotal", typeof(decimal));

            foreach (DataRow row in dt.Rows)
            {
                // A null or DBNull cell, whose ToString is empty, counts as 0. Any other value is
                // unboxed directly, so these columns must hold decimal values or the cast throws.
                tempaddzje = string.IsNullOrEmpty(row["aradd"].ToString()) ? new decimal(0) : (decimal)row["aradd"];
                tempreducezje = string.IsNullOrEmpty(row["arreduce"].ToString()) ? new decimal(0) : (decimal)row["arreduce"];
                tempaddzjf = string.IsNullOrEmpty(row["apadd"].ToString()) ? new decimal(0) : (decimal)row["apadd"];
                tempreducezjf = string.IsNullOrEmpty(row["apreduce"].ToString()) ? new decimal(0) : (decimal)row["apreduce"];


                tempnaddzje = string.IsNullOrEmpty(row["naradd"].ToString()) ? new decimal(0) : (decimal)row["naradd"];
                tempnreducezje = string.IsNullOrEmpty(row["narreduce"].ToString()) ? new decimal(0) : (decimal)row["narreduce"];
                tempnaddzjf = string.IsNullOrEmpty(row["napadd"].ToString()) ? new decimal(0) : (decimal)row["napadd"];
                tempnreducezjf = string.IsNullOrEmpty(row["napreduce"].ToString()) ? new decimal(0) : (decimal)row["napreduce"];

                ////计算累计余额
                decyszje += tempaddzje - tempreducezje;
                decyfzje += tempaddzjf - tempreducezjf;
                // The pre balance moves by the receivable change minus the payable change. Example
                // with artotal 100, aptotal 40 and pretotal 60: a first row with aradd 50 and
                // apreduce 10 gives 50, -10 and 60, so ystotal 150, yftotal 30 and yetotal 120. A
                // second row with arreduce 20 and apadd 5 then gives 30, -5 and 35, so 130, 35 and
                // 95.
                decyezje = decyszje - decyfzje;

                ////外币计算累计余额
                decnyszje += tempnaddzje - tempnreducezje;
                decnyfzje += tempnaddzjf - tempnreducezjf;
                // Foreign amounts follow the same arithmetic, independently of the base amounts.
                decnyezje = decnyszje - decnyfzje;

                ////赋值
                row["ystotal"] = artotal + decyszje;
                row["yftotal"] = aptotal + decyfzje;
                row["yetotal"] = pretotal + decyezje;

                // Foreign balances start from the n-prefixed opening totals.
                row["nystotal"] = nartotal + decnyszje;
                row["nyftotal"] = naptotal + decnyfzje;
                row["nyetotal"] = npretotal + decnyezje;

                i++;
            }
            // Returns the same table instance it was given, with the new columns filled for each
            // row. An empty result only gains the empty columns.
            return dt;
        }
    }
}
