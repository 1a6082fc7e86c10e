/*
 * Declares one import entry point that takes a procedure name, connection, operation settings,
 * spreadsheet rows and config, and returns results through a ref list.
 */
using System.Collections.Generic;
using Carpa.Web.Script;
using CarpaServer.ImportService.BillModel;

namespace CarpaServer.ImportService.ImportExec
{
    /// <summary>
    /// 导入执行接口
    /// </summary>
    public interface IImportExec
    {
        void ImportData(string ExecProcName, ConnectData connectData, HashObject OperData, HashObjectList ExcelData, ref List<ResultData> resultData, ConfigInfo inConfigInfo);
    }
}
