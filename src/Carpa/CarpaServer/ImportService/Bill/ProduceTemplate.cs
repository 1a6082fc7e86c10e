/*
 * Imports spreadsheet rows by running the named stored procedure once per row over a single
 * database helper, appending one result per row to resultData. Each row's key/value pairs become
 * procedure parameters, together with a creation time shared by the whole batch and an "errmsg"
 * output parameter. An empty errmsg records the row as status 0. Any other text records it as -1
 * with that message.
 */
using CarpaServer.ImportService.BillModel;
using CarpaServer.ImportService.ImportExec;
using System;
using System.Data.SqlClient;
using Carpa.Web.Script;
using System.Collections.Generic;

namespace CarpaServer.ImportService.Bill
{
    public class ProduceTemplate : IImportExec
    {
        #region IImportExec 成员
        public void ImportData(string ExecProcName, ConnectData connectData, HashObject OperData, HashObjectList ExcelData, ref List<ResultData> resultData, ConfigInfo inConfigInfo)
        {
            using (DbHelper dbhelper = ImportUtils.CreateDbHelper(connectData))
            {
                // Result numbers start at 1 and follow the row's position in ExcelData.
                int resultCount = 1;
                // Read once, so every row in this import gets the same @CreateTime.
                DateTime createTime=DateTime.Now;
                foreach (IHashObject para in ExcelData)
                {
                    foreach (KeyValuePair<string, object> pair in para)
                    {
                        dbhelper.AddParameter(pair.Key, pair.Value);
                    }
                    dbhelper.AddParameter("@CreateTime", createTime);
                    dbhelper.AddOutputParameter("errmsg", string.Empty);
                    IHashObject returnHash = new HashObject();
                    dbhelper.ExecuteOutputParameterProcedureAndReturnValue(ExecProcName, out returnHash);
                    // The procedure's errmsg output alone decides success or failure for the row.
                    if (returnHash["errmsg"].ToString() == "")
                    {
                        resultData.Add(new ResultData(resultCount, 0, returnHash["errmsg"].ToString()));
                    }
                    else
                    {
                        resultData.Add(new ResultData(resultCount, -1, returnHash["errmsg"].ToString()));
                    }
                    resultCount++;
                }
            }
        }
        #endregion
    }
}
