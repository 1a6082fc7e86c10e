/*
 * Builds the monthly department gain report page. Initialize puts the branch and department
 * display names and a DepartGainMonthPagerSource into Context. The source runs the
 * Web_DepartGainReportMonth procedure with the operator, branch and department ids. ExpandColumn
 * turns the result's variable columns into caption and field pairs under the Customer column
 * group.
 */
using System;
using System.Linq;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Web;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Account
{
    public class Js_DepartGainReportMonthService: PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // If the sfullname key is absent, the user's own SFullName is shown. If it is present
            // but empty, the generic label for all branches under the user is used.
            Context["sfullname"] = PageParams.ContainsKey("sfullname") ? string.IsNullOrEmpty(PageParams.GetValue<string>("sfullname")) ? "所辖分支机构" : PageParams.GetValue<string>("sfullname") : UserInfo.SFullName;
            Context["dfullname"] = string.IsNullOrEmpty(PageParams.GetValue<string>("dfullname")) ? "所辖部门" : PageParams.GetValue<string>("dfullname");
            Context["list"] = new DepartGainMonthPagerSource(PageParams);
        }
    }

    /// <summary>
    /// 部门收益月
    /// </summary>
    [Serializable]
    public class DepartGainMonthPagerSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        public DepartGainMonthPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams.CheckSetValue("OperatorID", UserInfo.UserID);
            // The branch id falls back to the current user id when stypeid is not passed.
            queryParams.CheckSetValue("StypeId", pageParams.GetValue<string>("stypeid", UserInfo.UserID));
            queryParams.CheckSetValue("DtypeId", pageParams.GetValue<string>("dtypeid", ""));
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            try
            {
                return AppUtilsFunction.ExecuteProcedure("Web_DepartGainReportMonth", queryParams);
            }
            catch (Exception)
            {
                // Any procedure failure is reported as the branch being outside the operator's
                // permission range, and the original exception is dropped.
                throw new Exception("所查分支机构不在权限范围内,不能查询！");
            }
        }


        #region IPagerDataColumnExpand 成员

        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable dt = this.QueryData;
            info.Name = "Customer";
            // Columns are read in pairs from index 6 and only the first of each pair is used. With
            // 10 columns, indexes 6 and 8 are visited.
            for (int i = 6; i < base.TableColumnCount; i += 2)
            {
                string name = dt.Columns[i].ColumnName;
                // Cuts the last four characters to get the caption, and both data fields are
                // rebuilt from it. A caption seen before is skipped, so no duplicate pair is
                // added.
                name = name.Substring(0, name.Length - 4);
                if (info.Captions.Contains(name))
                {
                    continue;
                }
                info.Captions.Add(name);
                info.DataFields.Add(name + "期末金额");
                info.DataFields.Add(name + "本期发生额");
            }
        }
        #endregion
    }
}
