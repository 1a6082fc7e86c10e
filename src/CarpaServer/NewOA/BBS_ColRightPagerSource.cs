/*
 * Loads a page of rows through BBS_ColRightDataSourceHelper and adds eight boolean columns to each
 * row, showing whether the logged-in user holds each BBS right against that row's RightString. It
 * then appends one summary row. That row's flags are 1 only if every data row has that right, and
 * it works as a select-all line. The constructor fills in missing filter keys first, so the helper
 * always receives typeid, userid, username and deptypeid.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.Common;
using Carpa.Common.Script;

using CarpaServer.Common;

namespace CarpaServer.NewOA
{
    [Serializable]
    public class BBS_ColRightPagerSource : global::Carpa.XiWa.Script.XWDbPagerDataSource
    {
        /// <summary>
        /// queryParams is the caller's own pageParams object, so the defaults written here are also
        /// visible to the caller.
        /// </summary>
        public BBS_ColRightPagerSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            // Absent filters become empty strings rather than missing keys, which lets the helper
            // read every key without a lookup failure.
            this.queryParams = pageParams;
            if (!pageParams.ContainsKey("typeid"))
                this.queryParams["typeid"] = "";
            if (!pageParams.ContainsKey("userid"))
                this.queryParams["userid"] = "";
            if (!pageParams.ContainsKey("username"))
                this.queryParams["username"] = "";
            if (!pageParams.ContainsKey("deptypeid"))
                this.queryParams["deptypeid"] = "";
        }

        /// <summary>
        /// The pager base calls this with an open DbHelper, and the helper's raw rows are decorated
        /// in GetResultTable before they are returned.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            BBS_ColRightDataSourceHelper colrightstr = new BBS_ColRightDataSourceHelper(dbHelper);
            DataTable oldresult = colrightstr.DoQuery(queryParams);
            return GetResultTable( oldresult);
        }

        /// <summary>
        /// Mutates the table it is given and returns that same instance. The table must already
        /// have RightString and UserCode columns and must not already have any of the eight flag
        /// columns, since Columns.Add throws on a duplicate name.
        /// </summary>
        public DataTable GetResultTable(DataTable dt)
        {
            {
                // The flag columns are added before any row is touched, so every existing row
                // starts with them as DBNull until the loop fills them.
                dt.Columns.Add("bread", typeof(System.Boolean));
                dt.Columns.Add("bwrite", typeof(System.Boolean));
                dt.Columns.Add("bviewright", typeof(System.Boolean));
                dt.Columns.Add("bdel", typeof(System.Boolean));
                dt.Columns.Add("bdocking", typeof(System.Boolean));
                dt.Columns.Add("btitle", typeof(System.Boolean));
                dt.Columns.Add("bemulate", typeof(System.Boolean));
                dt.Columns.Add("bcote", typeof(System.Boolean));
                //全选统计变量
                int[] sum = new int[] { 1, 1, 1, 1, 1, 1, 1, 1 };

                // Each flag comes from OA_IsRightCatalog with one OperatorLimit code and the row's
                // RightString; btitle is driven by the batch-delete code.
                foreach (DataRow row in dt.Rows)//修改权限输出
                {

                    row["bread"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_READ, row["RightString"].ToString());
                    row["bwrite"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_WRITE, row["RightString"].ToString());
                    row["bviewright"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_VIEWRIGHT, row["RightString"].ToString());
                    row["bdel"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_DEL, row["RightString"].ToString());
                    row["bdocking"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_DOCKING, row["RightString"].ToString());
                    row["btitle"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_BATCHDEL, row["RightString"].ToString());
                    row["bemulate"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_SETEMULATE, row["RightString"].ToString());
                    row["bcote"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_VIEWEMULATE, row["RightString"].ToString());

                    //数组运算累乘

                    sum[0] *= Convert.ToInt32(row["bread"]);
                    // Each slot starts at 1 and is multiplied by 0 or 1, so it ends as the logical
                    // AND over all rows. For example, with read flags true, false and true, sum[0]
                    // goes 1, 0, 0. On an empty table every slot stays 1.
                    sum[1] *= Convert.ToInt32(row["bwrite"]);
                    sum[2] *= Convert.ToInt32(row["bviewright"]);
                    sum[3] *= Convert.ToInt32(row["bdel"]);
                    sum[4] *= Convert.ToInt32(row["bdocking"]);
                    sum[5] *= Convert.ToInt32(row["btitle"]);
                    sum[6] *= Convert.ToInt32(row["bemulate"]);
                    sum[7] *= Convert.ToInt32(row["bcote"]);


                }
                // The summary row is built after the loop and added last, so it is not part of its
                // own product and ends up as the final row.
                DataRow srow = dt.NewRow();
                srow["bread"] = sum[0];
                srow["bwrite"] = sum[1];
                srow["bviewright"] = sum[2];
                srow["bdel"] = sum[3];
                srow["bdocking"] = sum[4];
                srow["btitle"] = sum[5];
                srow["bemulate"] = sum[6];
                srow["bcote"] = sum[7];
                // Only the flags and UserCode are set here; every other column of the summary row
                // keeps its default value.
                srow["UserCode"] = "全选";
                dt.Rows.Add(srow);//增加全选行
            }





            return dt;
        }
    }
}
