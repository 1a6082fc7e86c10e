/*
 * Shows a paged list of deletion log entries. Initialize puts a DeleteLogDataSource built from the
 * page parameters, plus the bill type list, into Context. The data source hands each query to
 * DeleteLogDataSourceHelper, which passes startdate, enddate, etypeid, ip and billstate in that
 * order to the log procedure and returns its table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using System.Web.Services.Description;
using Carpa.Web.Script;


namespace CarpaServer.Common
{
    [NeedLogin]
    public class DeleteLogService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["LogDataSource"] = new DeleteLogDataSource(PageParams);
            Context["billTypes"] = AppUtils.GetBillTypeList();
        }

        [Serializable]
        public class DeleteLogDataSource : XWDbPagerDataSource
        {
            public DeleteLogDataSource(IHashObject pageParams)
                : base(UserInfo.ConnectionString)
            {
                queryParams = pageParams;
            }

            /// <summary>
            /// A new helper is built on every query, using the DbHelper the pager supplies.
            /// </summary>
            protected override DataTable DoQuery(DbHelper dbHelper)
            {
                DeleteLogDataSourceHelper logHelper = new DeleteLogDataSourceHelper(dbHelper);
                return logHelper.DoQuery(this.queryParams);
            }

        }

        #region 删除日志帮助类

        public class DeleteLogDataSourceHelper
        {
            private DbHelper dbHelper;

            public DeleteLogDataSourceHelper(DbHelper dbHelper)
            {
                this.dbHelper = dbHelper;
            }
            #region  查询删除日志
            /// <summary>
            /// The five values are passed by position, so their order here must match the
            /// procedure's parameter order.
            /// </summary>
            public DataTable DoQuery(IDictionary<string, object> queryParams)
            {
                DataTable dt = dbHelper.ExecuteProcedure("Web_QueryDeleteLogList", new object[]
                    {
                        queryParams["startdate"]
                        ,queryParams["enddate"]
                        ,queryParams["etypeid"]
                        ,queryParams["ip"]
                        ,queryParams["billstate"]
                    });
                return GetResultDataTable(dt);
            }
            /// <summary>
            /// Returns the procedure's table unchanged; DoQuery routes its result through here.
            /// </summary>
            public DataTable GetResultDataTable(DataTable dt)
            {
                return dt;
            }
            #endregion

        }
        [Serializable]
        public class DeleteLogHelper
        {
            private DbHelper dbHelper;

            public DeleteLogHelper(DbHelper dbHelper)
            {
                this.dbHelper = dbHelper;
            }



        }
        #endregion

    }
}
