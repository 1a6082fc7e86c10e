/*
 * Serves a sale page that picks an employee and turns a batch of sale bills into a purchase bill.
 * GetBillCode builds the next bill number from the bill's fields and the user's numbering
 * settings. doSaveBill sends the selected bill ids and the chosen employee to the
 * Gp_CreateBillSaleToBuy procedure in one transaction and returns its result code together with
 * the new bill code.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Collections.Generic;
using CarpaServer.Vch;
using CarpaServer.Utils;
using CarpaServer.Cols;
using CarpaServer.QP.Base.Report;
using CarpaServer.QP.Base;
using CarpaServer.Attachment;

namespace CarpaServer.Sale
{
    public class SelectETypeForSaleService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Returns "" when bill numbering is switched off in UserConfig; otherwise returns the code
        /// from the auto-numbering rule or from the plain numbering rule.
        /// </summary>
        public string GetBillCode(IHashObject bill)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                int billType = bill.GetValue<int>("billtype");
                string billCode = String.Empty;
                string inibillcode = bill.GetValue<string>("stypeid", "");
                // BillNumberId falls back to "-1" when the bill carries no billnumberid.
                string BillNumberId = bill.GetValue<string>("billnumberid", "-1");
                if (!UserConfig.IfBillCode)
                {
                    return "";
                }
                else
                {
                    // The bill's initial date, when the key is present, takes precedence over
                    // billdate as the date the code is built for.
                    string billdate = ((IDictionary<string,object>)(bill)).ContainsKey("inibilldate")
                                          ? bill["inibilldate"].DateToStr()
                                          : bill["billdate"].DateToStr();
                    // Auto-numbering for this bill type also feeds the employee, the receiving
                    // stock and the department into the code.
                    if (BillUtils.IfAutoBillCode(dbHelper, billType))
                    {
                        string etypeid = bill.GetValue<string>("etypeid", "");
                        string ktypeid = bill.GetValue<string>("ktypeidin", "");
                        string dtypeid = bill.GetValue<string>("dtypeid", "");
                        
                        billCode = BillUtils.GetBillCodeX(
                            dbHelper,
                            billType,
                            etypeid,
                            ktypeid,
                            dtypeid,
                            AppUtils.CheckBillInfo(billType, 2, 1),
                            billdate,
                            inibillcode,
                            BillNumberId);
                    }
                    else
                    {
                        // The plain rule gets today's month and day as unpadded text; on 5 March
                        // these are "3" and "5".
                        billCode = BillUtils.GetBillCode(
                            dbHelper,
                            billType,
                            Convert.ToString(DateTime.Now.Month),
                            Convert.ToString(DateTime.Now.Day),
                            AppUtils.CheckBillInfo(billType, 2, 1),
                            billdate,
                            inibillcode,
                            BillNumberId);
                    }

                    return billCode;
                }
            }
        }

        /// <summary>
        /// The procedure's return value decides the transaction: 0 commits and any other value
        /// rolls back, and the caller receives both that value and the output bill code.
        /// </summary>
        [WebMethod]
        public object[] doSaveBill(IHashObject bill)
        {
            string etypeid = bill.GetValue<string>("etypeid", "");
            string ids = bill.GetValue<string>("ids");
            string ChvOperator = UserInfo.UserID;
            int retValue = 0;
            string bcode = "";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                try
                {
                    // A very long timeout, so a large batch conversion is not cut off by the
                    // default command timeout.
                    dbHelper.CommandTimeout = 99999;
                    dbHelper.BeginTransaction();
                    dbHelper.AddParameter("@billids", ids);
                    dbHelper.AddParameter("@etypeid", etypeid);
                    dbHelper.AddParameter("@chvOpID", ChvOperator);
                    dbHelper.AddOutputParameter("@bcode", "");

                    IHashObject result;
                    retValue = dbHelper.ExecuteOutputParameterProcedureAndReturnValue("Gp_CreateBillSaleToBuy", out result);
                    bcode = result["@bcode"].ToString();
                    if (retValue == 0)
                        dbHelper.CommitTransaction();
                    else
                        dbHelper.RollbackTransaction();
                    return new object[] { retValue, bcode };
                }
                catch (Exception)
                {
                    // Any failure, including reading the output parameter, reaches the caller only
                    // as this fixed batch-to-purchase failure message.
                    throw new Exception("批量转采购失败，请确认后重试！");
                }
            }  
            
            
        }


    }
}
