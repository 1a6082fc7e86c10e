/*
 * Imports promotion rule bill rows parsed from a spreadsheet by calling the given stored procedure
 * once per row and collecting one result per row. Rows that already carry a msg value are not sent
 * to the database; they are reported with returnid -1 and that message. Other rows pass every
 * field as a parameter plus the operator ID, and for bill types 3338 and 3339 also the bill type.
 * The call's return value and the errmsg output become the row's result, numbered from 1 in
 * spreadsheet order.
 */
using System.Collections.Generic;
using Carpa.Web.Script;
using System.Data;
using System.Data.SqlClient;

namespace CarpaServer.ImportService.PromoRuleBill
{
    /// <summary>
    /// 单据导入
    /// </summary>
    public class ImportPromoRuleBillBody : ImportExec.IImportExec
    {
        #region 服务器后台调用的方法
        /// <summary>
        /// 导入数据
        /// </summary>
        public void ImportData(string ExecProcName, ConnectData connectData, HashObject OperData, HashObjectList ExcelData, ref List<ResultData> resultData, BillModel.ConfigInfo inConfigInfo)
        {
            // The two branches differ only in also passing @billtype for these two bill types.
            if (inConfigInfo.billtype == "3338" || inConfigInfo.billtype == "3339")
            {
                // One helper serves every row. Each row adds its own parameters right before its
                // call.
                using (Carpa.Web.Script.DbHelper dbhelper = ImportUtils.CreateDbHelper(connectData))
                {
                    int rowid = 1;
                    foreach (IHashObject item in ExcelData)
                    {
                        int returnid = 0;
                        string errmsg = string.Empty;
                        IHashObject outdata = new HashObject();
                        // A non-empty msg marks a row as rejected before import, so no database
                        // call is made for it.
                        if (string.IsNullOrEmpty(item.GetValue<string>("msg", string.Empty)))
                        {
                            // Each key of the row is passed as a parameter of the same name, so
                            // the row's keys must match the procedure's parameter names.
                            foreach (KeyValuePair<string, object> pair in item)
                            {
                                dbhelper.AddParameter(pair.Key, pair.Value);
                            }
                            dbhelper.AddParameter("@operatorid", inConfigInfo.UserID);
                            dbhelper.AddParameter("@billtype", inConfigInfo.billtype);
                            dbhelper.AddOutputParameter("returnid", string.Empty);
                            dbhelper.AddOutputParameter("errmsg", string.Empty);
                            //取存储过程的返回值
                            returnid = dbhelper.ExecuteOutputParameterProcedureAndReturnValue(ExecProcName, out outdata);
                            // errmsg comes from the output values returned by the call.
                            errmsg = outdata["errmsg"].ToString();
                        }
                        else
                        {
                            returnid = -1;
                            errmsg = item.GetValue<string>("msg", string.Empty);
                        }
                        //返回ReturnId给客户端                        
                        resultData.Add(new ResultData()
                        {
                            rowid = rowid,
                            returnid = returnid,
                            errmsg = errmsg
                        });
                        // rowid counts every row, rejected ones included, so it matches the row's
                        // position in ExcelData.
                        rowid++;
                    }
                }
            }
            else
            {
                using (Carpa.Web.Script.DbHelper dbhelper = ImportUtils.CreateDbHelper(connectData))
                {
                    int rowid = 1;
                    foreach (IHashObject item in ExcelData)
                    {
                        int returnid = 0;
                        string errmsg = string.Empty;
                        IHashObject outdata = new HashObject();
                        // This branch uses the same per-row rule as above, but without the bill
                        // type parameter.
                        if (string.IsNullOrEmpty(item.GetValue<string>("msg", string.Empty)))
                        {
                            foreach (KeyValuePair<string, object> pair in item)
                            {
                                dbhelper.AddParameter(pair.Key, pair.Value);
                            }
                            dbhelper.AddParameter("@operatorid", inConfigInfo.UserID);
                            dbhelper.AddOutputParameter("returnid", string.Empty);
                            dbhelper.AddOutputParameter("errmsg", string.Empty);
                            //取存储过程的返回值
                            returnid = dbhelper.ExecuteOutputParameterProcedureAndReturnValue(ExecProcName, out outdata);
                            errmsg = outdata["errmsg"].ToString();
                        }
                        else
                        {
                            returnid = -1;
                            errmsg = item.GetValue<string>("msg", string.Empty);
                        }
                        //返回ReturnId给客户端                        
                        resultData.Add(new ResultData()
                        {
                            rowid = rowid,
                            returnid = returnid,
                            errmsg = errmsg
                        });
                        // Numbering again counts every row, so results line up with ExcelData
                        // order.
                        rowid++;
                    }
                }
            }
        }
        #endregion
    }
}
