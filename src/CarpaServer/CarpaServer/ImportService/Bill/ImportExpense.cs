// C#  File Type: Class

using System;
using System.Collections.Generic;

using CarpaServer.ImportService.BillBll;
using CarpaServer.ImportService.BillModel;
using CarpaServer.ImportService.BillModel.ExpenseCost;

namespace CarpaServer.ImportService.Bill
{
    /// <summary>
    /// 导入员工报销
    /// </summary>
    public static class ImportExpense
    {
        /// <summary>
        /// 报销单据
        /// </summary>
        /// <param name="ExcelData"></param>
        /// <param name="connectData"></param>
        /// <param name="configInfo"></param>
        /// <param name="resultData"></param>
        /// <param name="billType"></param>
        public static void BillSave(Carpa.Web.Script.HashObjectList ExcelData, ConnectData connectData, ConfigInfo configInfo, List<ResultData> resultData, int billType)
        {
            // Groups the spreadsheet rows into expense bills, then processes and saves each bill
            // in turn, writing outcomes into resultData. The running resultIndex ties each bill to
            // its rows in resultData by advancing by the bill's detail count, so resultData must
            // hold one entry per detail row in the same order.
            configInfo.billtype = billType.ToString();
            List<ExpenseBill> bills = DataAssembly.AssemblyBills<ExpenseBill, ExpenseBillDetail>(ExcelData);
            int resultIndex = 0;
            string errmsg;
            foreach (ExpenseBill bill in bills)
            {
                bill.SetParam(connectData, configInfo);
                bill.BillType = billType;

                if (!bill.DataProcess(resultData, resultIndex))
                {
                    // Skip this bill without saving, but still step past its rows so that later
                    // bills stay aligned.
                    resultIndex += bill.Details1.Count;
                    continue;
                }

                if (bill.Save(out errmsg))
                {
                    // A successful save clears the message on every row of this bill; for example,
                    // index 3 with 2 details clears rows 3 and 4.
                    for (int i = resultIndex; i < resultIndex + bill.Details1.Count; i++)
                    {
                        resultData[i].errmsg = string.Empty;
                    }
                }
                else
                {
                    // A failed save marks only the bill's first row, with -2 and the save error.
                    resultData[resultIndex].returnid = -2;
                    resultData[resultIndex].errmsg = errmsg;
                }
                resultIndex += bill.Details1.Count;
            }
        }

    }
}
