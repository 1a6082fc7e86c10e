/*
 * Builds the gross-profit composition report, whose grid is widened with extra columns after a
 * fixed block of leading columns. The constructor seeds the query parameters. DoQuery marks
 * whether the grid is being exported, turns department full names into a dtypeid list, runs
 * web_DepartGainReport and keeps the result in table. AddSummaryItems counts department rows
 * visible to the operator, narrowed by dtypeid when set. ExpandColumn reads the stored table's
 * column names to build one caption and two data fields per extra column, so it relies on DoQuery
 * having run first on the same instance.
 */
using System;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Account
{
    /// <summary>
    /// 毛利构成分析
    /// </summary>
    [System.Serializable]
    public class DepartGainPagerSource : Carpa.XiWa.Script.XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// 客户列起始列索引
        /// </summary>
        private const int cCustomerColumnStartIndex = 7;
        /// <summary>
        /// 导出用的table
        /// </summary>
        [NonSerialized]
        private DataTable table;
        public int intBpageNo = 1;
        public int CustomerCount = 10;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageParams"></param>
        public DepartGainPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;

            // intBpageNo is always reset to 1, whatever the caller passed.
            this.queryParams["intBpageNo"] = 1;
            this.queryParams.CheckSetValue("OperatorID", UserInfo.UserID);
            this.queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            this.queryParams.CheckSetValue("dtypeid", "");
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="dbHelper">数据库助手</param>
        /// <returns>查询结果</returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            #region 判断是否导出表格

            // The procedure receives Flag 1 while the grid is being exported and 0 otherwise.
            if (base.IsReporting)
            {
                this.queryParams["Flag"] = 1;
            }
            else
            {
                this.queryParams["Flag"] = 0;
            }
            #endregion
            #region---把部门全名转换为部门ID
            if (!string.IsNullOrEmpty(this.queryParams.GetValue<string>("dfullname", "")))
            {
                dbHelper.AddParameter("@dfullname", this.queryParams.GetValue<string>("dfullname", ""));
                // f_split breaks the input on ';', so several department full names can be given
                // at once.
                IHashObjectList dTypeList = dbHelper.Select("SELECT typeid FROM dbo.Department WHERE FullName IN (SELECT a FROM dbo.f_split(@dfullname,';'))");
                // Names are converted only while dtypeid is still empty, so an explicit dtypeid
                // takes precedence.
                if (string.IsNullOrEmpty(this.queryParams.GetValue<string>("dtypeid", string.Empty)))
                {
                    foreach (HashObject dTypeObj in dTypeList)
                    {
                        // Each typeid is appended with a trailing comma; for example, matches A
                        // and B give "A,B,".
                        this.queryParams["dtypeid"] += dTypeObj.GetValue<string>("typeid", "") + ",";
                    }
                }
            }
            #endregion
            #region 执行查询Web_DepartGainReport
            // The result is kept in table because ExpandColumn reads its column names later; table
            // is NonSerialized, so a serialized copy of this instance loses it.
            table = AppUtilsFunction.ExecuteProcedure("web_DepartGainReport", queryParams);
            return table;
            #endregion
        }

        /// <summary>
        /// 添加汇总项表达式
        /// </summary>
        /// <param name="items">汇总项集合</param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            int count = 0;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                string Sql = "SELECT isnull(COUNT(*),0) AS count FROM F_BaseGetManDType(@OperatorID) WHERE sonnum=0 And typeid<>'00000'";

                if (!string.IsNullOrEmpty(this.queryParams.GetValue<string>("dtypeid")))
                {
                    dbHelper.AddParameter("@dtypeid", this.queryParams.GetValue<string>("dtypeid"));
                    // Each comma-separated id is matched as a prefix of typeid, so an id selects
                    // every typeid that starts with it.
                    Sql = "SELECT isnull(COUNT(*),0) AS count FROM F_BaseGetManDType(@OperatorID) a, (SELECT * FROM  dbo.f_split(@dtypeid,',')) b WHERE left(a.typeid,len(b.a))=b.a AND a.sonnum=0  AND a.typeid<>'00000'";
                }

                DataRow dr = dbHelper.ExecuteFirstRowSQL(Sql);
                if (dr != null)
                {
                    // Convert.ToInt16 throws an OverflowException if the count exceeds 32767.
                    count = Convert.ToInt16(dr["count"]);
                }
            }

            items.Add("_customercount", count);
        }

        /// <summary>
        /// 对表格横向列进行扩展
        /// 此函数被PagerGrid.ExpandColumn调用
        /// </summary>
        /// <param name="info">扩展列信息</param>
        public void ExpandColumn(ColumnExpandInfo info)
        {
            info.Name = "Customer";

            string sFilter = string.Empty;
            // Starting at index 7 and stepping by 2 reads columns 7, 9, 11 and so on; each
            // accepted column yields two data fields below.
            for (int i = cCustomerColumnStartIndex; i < base.TableColumnCount; i += 2)
            {
                string sCaption = table.Columns[i].ColumnName;
                string sFullCaption = table.Columns[i].ColumnName;
               
                #region-----从客户名称中获取过滤
                // A '|' at position 0 is not treated as a separator, because the test is > 0.
                if (sCaption.IndexOf('|') > 0)
                {
                    // For a column named "12345Acme|x1", the caption becomes "12345Acme" and the
                    // filter becomes "x1".
                    sCaption = sFullCaption.Substring(0, sCaption.IndexOf('|'));
                    sFilter = sFullCaption.Substring(sFullCaption.IndexOf('|') + 1);
                }
                #endregion
                // This drops the first five characters, turning "12345Acme" into "Acme"; a name
                // shorter than five characters throws ArgumentOutOfRangeException.
                sCaption = sCaption.Substring(5);

                //列头已经加入,不再返回
                if (info.Captions.Contains(sCaption))
                {
                    // A repeated caption is skipped, so each name is expanded only once.
                    continue;
                }

                info.Captions.Add(sCaption);
                // Each field is a prefix (期末金额 for the closing amount, 本期发生额 for the
                // current-period amount) followed by caption|filter, for example "期末金额Acme|x1".
                info.DataFields.Add("期末金额" + sCaption + "|" + sFilter);
                info.DataFields.Add("本期发生额" + sCaption + "|" + sFilter);
            }
        }
    }
}
