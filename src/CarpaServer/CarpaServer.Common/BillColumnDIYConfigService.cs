/*
 * Query page for per-user bill column customisation. Initialize points the pager at
 * Web_QueryBillColumnDIYConfig with the user, bill type and column lists, and uses a processor
 * whose post-join step is empty. SaveConfig replaces the stored rows for one bill type with the
 * posted rows in a single SQL batch, under either the user ID or the fixed shared ID used for all
 * operators.
 */
using System;
using System.Data;
using System.Collections;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Utils;

namespace CarpaServer.Common
{
    [NeedLogin]
    public class BillColumnDIYConfigService : XWDbQueryPageService
    {
        public override void Initialize()
        {
            base.Initialize();
            base.PagerDataSourceName = "BillColumnDIYConfigDataSource";
            base.ProcedureName = "Web_QueryBillColumnDIYConfig";
            QueryParams["OperatorId"] = UserInfo.UserID;
            QueryParams["BillType"] = PageParams.GetValue<int>("billtype", 0);
            QueryParams["BillColumns"] = PageParams.GetValue<string>("billcolumns", "");
            QueryParams["BillColumnDataFields"] = PageParams.GetValue<string>("billcolumndatafields", "");
            this.PagerDataProcessor = new BillColumnDIYConfigXWDbPagerDataProcessor();
        }

        [WebMethod]
        public bool SaveConfig(int billtype, bool useToAllOperator, IList saveData)
        {
            string saveEtypeId = useToAllOperator ? "00000" : UserInfo.UserID;
            // Both the user's own rows and the target owner's rows are removed. When saving for
            // all operators, the user's personal rows go too, so the shared rows apply to this
            // user afterwards.
            string strSQL = " delete from BillColumnDIYConfig where etypeid in (@etypeid, @saveEtypeId) and billtype = @billtype ";
            if (saveData.Count > 0)
            {
                strSQL += " insert into BillColumnDIYConfig(ETypeId ,BillType,DefaultColumnName,DataField,ModifiedColumnName,IsVisible,HeaderOrDetail) values";
                int rowIndex = 0;
                foreach (IHashObject hashObject in saveData)
                {
                    // Each posted row adds one values tuple with numbered parameters; isvisible
                    // (default true) is inlined as 1 or 0 and HeaderOrDetail is fixed at 2. Two
                    // rows give "(...@defaultcolumnname0...),(...@defaultcolumnname1...),", and
                    // the last comma is trimmed before the batch runs.
                    strSQL += string.Format("(@saveEtypeId,@billtype,@defaultcolumnname{0},@datafield{0},@modifiedcolumnname{0},{1},2),", rowIndex, hashObject.GetValue("isvisible", true) ? 1 : 0);
                    rowIndex++;
                }
            }
            try
            {
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                    dbHelper.AddParameter("@billtype", billtype);
                    dbHelper.AddParameter("@saveEtypeId", saveEtypeId);
                    // The numbering must follow the same enumeration order as the string built
                    // above, so that @defaultcolumnname{i} binds to the right row.
                    int rowIndex = 0;
                    foreach (IHashObject hashObject in saveData)
                    {
                        // Null values are stored as empty strings.
                        dbHelper.AddParameter("@defaultcolumnname" + rowIndex, hashObject.GetValue<string>("defaultcolumnname") ?? string.Empty);
                        dbHelper.AddParameter("@datafield" + rowIndex, hashObject.GetValue<string>("datafield") ?? string.Empty);
                        dbHelper.AddParameter("@modifiedcolumnname" + rowIndex, hashObject.GetValue<string>("modifiedcolumnname") ?? string.Empty);
                        rowIndex++;
                    }
                    // With an empty saveData only the delete runs, which clears the configuration
                    // for this bill type.
                    dbHelper.ExecuteIntSQL(strSQL.TrimEnd(','));
                }
            }
            catch (Exception)
            {
                // Any failure is reported only as false; the exception is discarded.
                return false;
            }
            return true;
        }
    }
}
