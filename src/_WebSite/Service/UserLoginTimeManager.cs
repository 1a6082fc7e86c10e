/*
 * Lists ERP login users with their weekday and time-of-day login settings for a paged grid,
 * keeping only users whose code and full name contain the requested substrings. The constructor
 * keeps the page parameters, and DoQuery later reads them to build LIKE patterns, runs the SQL and
 * then fills each row's blank settings with display defaults.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    /// <summary>
    ///UserLoginTimeManager 的摘要说明
    /// </summary>
    /// <remarks>以Lo.EtypeId 为查询条件，
    /// 一个用户(typeId)在Lo中只有1条记录</remarks>
    [Serializable]
    public class UserLoginTimePagerSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public UserLoginTimePagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        /// <summary>
        /// 重载DataTable DoQuery(DbHelper dbHelper)
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A missing "usercode" or "fullname" key yields the pattern "%%", which puts no limit
            // on that field.
            dbHelper.AddParameter("@userCode", string.Format("%{0}%", queryParams.ContainsKey("usercode") ? queryParams["usercode"] : string.Empty));
            dbHelper.AddParameter("@fullName", string.Format("%{0}%", queryParams.ContainsKey("fullname") ? queryParams["fullname"] : string.Empty));
            DataTable dt = dbHelper.ExecuteSQL(
                @"
            SELECT Lo.EtypeId AS typeId,L.*,E.UserCode,E.FullName 
            FROM LoginUser Lo 
            LEFT JOIN Employee E On Lo.EtypeId=E.typeId
            LEFT JOIN LoginUserTimeSet L ON Lo.EtypeId=L.EtypeId 
            WHERE   Lo.EtypeId <> '00001' 
            AND e.deleted=0 
            AND E.UserCode LIKE @userCode 
            AND E.FullName LIKE @fullName
            AND Lo.isErp=1");       
            // These display-only columns are added after the query, so every returned row gets an
            // empty slot to fill in the loop below.
            dt.Columns.Add("allowTimeSpan", typeof(string));
            dt.Columns.Add("denyTimeSpan", typeof(string));
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Users without a LoginUserTimeSet row get nulls from the LEFT JOIN, which
                // ToString turns into an empty string, so each weekday flag is shown as "0".
                if (dt.Rows[i]["mon"].ToString() == string.Empty) dt.Rows[i]["mon"] = "0";
                if (dt.Rows[i]["tue"].ToString() == string.Empty) dt.Rows[i]["tue"] = "0";
                if (dt.Rows[i]["wed"].ToString() == string.Empty) dt.Rows[i]["wed"] = "0";
                if (dt.Rows[i]["thu"].ToString() == string.Empty) dt.Rows[i]["thu"] = "0";
                if (dt.Rows[i]["fri"].ToString() == string.Empty) dt.Rows[i]["fri"] = "0";
                if (dt.Rows[i]["sat"].ToString() == string.Empty) dt.Rows[i]["sat"] = "0";
                if (dt.Rows[i]["sun"].ToString() == string.Empty) dt.Rows[i]["sun"] = "0";
                if (dt.Rows[i]["starttime"] == null) dt.Rows[i]["starttime"] = string.Empty;
                if (dt.Rows[i]["endtime"] == null) dt.Rows[i]["endtime"] = string.Empty;

                // A blank start becomes "00:00" and a blank end "24:00", so a user with no
                // settings shows allowTimeSpan "00:00到24:00".
                dt.Rows[i]["starttime"] = dt.Rows[i]["starttime"].ToString().Length == 0 ? "00:00" : dt.Rows[i]["starttime"].ToString();
                dt.Rows[i]["endtime"] = dt.Rows[i]["endtime"].ToString().Length == 0 ? "24:00" : dt.Rows[i]["endtime"].ToString();
                dt.Rows[i]["allowTimeSpan"] = string.Format("{0}到{1}", dt.Rows[i]["starttime"], dt.Rows[i]["endtime"]);
                // Dates get no defaults here, so missing startdate and enddate leave denyTimeSpan
                // as just "到".
                dt.Rows[i]["denyTimeSpan"] = string.Format("{0}到{1}", dt.Rows[i]["startdate"], dt.Rows[i]["enddate"]);
            }
            return dt;
        }
    }

}
