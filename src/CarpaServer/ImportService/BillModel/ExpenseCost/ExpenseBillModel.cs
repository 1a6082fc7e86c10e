/*
 * Holds one imported expense bill and takes it from raw values to saved rows, treating bill types
 * 36 and 158 differently. DataProcess validates the header through BillIndexProcess and then each
 * ExpenseBillDetail. It sums the totals of passing details, converts the paid amount to local
 * currency, and adds one ResultData per imported row. Save stores the totals that DataProcess
 * computes, so DataProcess runs first. Save writes the header, detail lines and brand rows inside
 * one transaction, and the BillNumberID set by SaveBillIndex is what the two later writes key on.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.ImportService.BillProcessActions;
using CarpaServer.ImportService.BankOilBill;

namespace CarpaServer.ImportService.BillModel.ExpenseCost
{
    /// <summary>
    /// Amount fields start at DefaultNumberValue.PI, which the checks below use as the marker for a
    /// number that was not supplied, so it is never confused with a supplied zero.
    /// </summary>
    public class ExpenseBill : BillBaseModel
    {
        #region 属性
        /// <summary>
        /// 收付款账户科目编号
        /// </summary>
        public string AcItemUserCode = string.Empty;
        /// <summary>
        /// 科目名称
        /// </summary>
        public string AcItemName = string.Empty;
        /// <summary>
        /// 科目TypeID
        /// </summary>
        public string ATypeID = string.Empty;
        /// <summary>
        /// 往来科目编号
        /// </summary>
        public string AtypeName;
        /// <summary>
        /// 本位币实收款
        /// </summary>
        public decimal TotalInMoney = DefaultNumberValue.PI;
        /// <summary>
        /// 外币实收款
        /// </summary>
        public decimal NTotalInMoney = DefaultNumberValue.PI;
        /// <summary>
        /// 收付款提醒天数
        /// </summary>
        public decimal AlertDay = DefaultNumberValue.PI;
        /// <summary>
        /// 单据明细
        /// </summary>
        public List<ExpenseBillDetail> Details1;
        #endregion
        #region 方法

        /// <summary>
        /// Returns true only when the header and every detail pass and, when enabled, the paid
        /// amount fits within the bill total. result receives the header entry first, then the
        /// detail entries.
        /// </summary>
        public bool DataProcess(List<ResultData> result, int billIndexRowID)
        {
            bool error = false;
            using (DbHelper dbHelper = ImportUtils.CreateDbHelper(this.connectData))
            {
                ResultData resultDataObj = null;
                resultDataObj = this.BillIndexProcess(dbHelper, billIndexRowID);
                result.Add(resultDataObj);

                //单据验证失败返回
                if (resultDataObj.returnid != 0)
                {
                    // When the header fails, no detail is checked. Filler entries with returnid 0
                    // and a blank message are added for the rows after the header row: with 3
                    // details at row 10, result holds 10 (the error), 11 and 12.
                    for (int i = 1; i < this.Details1.Count; i++)
                    { result.Add(new ResultData() { rowid = billIndexRowID + i, returnid = 0, errmsg = " " }); }
                    return false;
                }

                //单据明细处理
                int rowID = billIndexRowID;
                // rowID starts at the header row, so the first detail shares it. That detail's
                // outcome is appended to the header entry's message instead of becoming its own
                // entry, and later details get rows billIndexRowID+1 onward.
                foreach (ExpenseBillDetail detail in this.Details1)
                {
                    resultDataObj = detail.Process(this.StypeID, this.calcType, this.CurrencyRate, dbHelper, this.configInfo, rowID++);
                    if (resultDataObj.rowid == billIndexRowID)
                        result[result.Count - 1].errmsg += string.Format("明细验证{0}{1}", resultDataObj.returnid == 0 ? "成功!" : "失败:", resultDataObj.returnid == 0 ? string.Empty : resultDataObj.errmsg);
                    else
                        result.Add(resultDataObj);

                    //明细验证失败
                    if (resultDataObj.returnid != 0)
                    {
                        // A failing detail marks the whole bill as failed, but the loop keeps
                        // checking the rest. Only passing details add their NTotal and Total to
                        // the bill totals.
                        error = true;
                    }
                    else
                    {
                        this.NTotalMoney += detail.NTotal;
                        this.TotalMoney += detail.Total;
                    }
                }

                //判断币种汇率，将外币转换为本币
                if (this.calcType == CalcType.OC_Division)
                {
                    // Under OC_Division the foreign paid amount is divided by the rate; otherwise
                    // it is multiplied. NTotalInMoney 100 at rate 2 gives 50 or 200.
                    this.TotalInMoney = this.NTotalInMoney / this.CurrencyRate;
                }
                else
                {
                    this.TotalInMoney = this.NTotalInMoney * this.CurrencyRate;
                }
                string errmsg;
                if (!error)
                {
                    // The payment-versus-total check runs only when every detail passed, and its
                    // message replaces the text of the last result entry.
                    errmsg = CheckOutOfPayMoney();
                    if (!string.IsNullOrEmpty(errmsg))
                    {
                        error = true;
                        result[result.Count - 1].errmsg = string.Format("明细验证失败:{0}", errmsg);
                    }
                }
                if (!error) { this.FormatNumberProcess(); }
                this.FormatNumberProcess();
                NumericalProcessAction.totalRound(TotalInMoney);
                NumericalProcessAction.totalRound(NTotalInMoney);
            }
            return !error;
        }

        /// <summary>
        /// 判断币种汇率，将外币转换为本币
        /// </summary>
        /// <param name="inNumeral">需要转换的数值(外币)</param>
        /// <returns>转换成功后的数值(本币)</returns>
        public decimal Conversion(decimal inNumeral)
        {
            // Uses the same rule as DataProcess: divide under OC_Division, multiply otherwise.
            // Under OC_Division a zero rate makes the decimal division throw
            // DivideByZeroException.
            decimal outputDecimal = new decimal(0);
            if (calcType == CalcType.OC_Division)
                outputDecimal = inNumeral / this.CurrencyRate;
            else
                outputDecimal = inNumeral * this.CurrencyRate;
            return outputDecimal;
        }

        private string CheckOutOfPayMoney()
        {
            // Returns an empty string when the check is off (paymentsreceived 0) or the amount
            // passes. A missing paid amount counts as 0.
            if (UserConfig.paymentsreceived == 0) return string.Empty;

            if (NTotalInMoney == DefaultNumberValue.PI) NTotalInMoney = 0;

            // The paid amount must have the bill total's sign and must not exceed it in size.
            // Total 100 with paid 120 fails (100-120<0), total -100 with paid -120 fails
            // (-100+120>0), and total -100 with paid -50 passes.
            if (NTotalMoney >= 0)
            {
                if (NTotalInMoney < 0)
                {
                    return "系统控制单据上的收付款不能大于本单金额，本单金额为正，收付款金额不能小于0,请确认后重试!";
                }
                else if (NTotalMoney - NTotalInMoney < 0)
                {
                    return "系统控制单据上的收付款不能大于本单金额，请确认后重试!";
                }
            }
            else
            {
                if (NTotalInMoney > 0)
                {
                    return "系统控制单据上的收付款不能大于本单金额，本单金额为负，收付款金额不能大于0,请确认后重试!";
                }
                else if ((NTotalMoney - NTotalInMoney) > 0)
                {
                    return "系统控制单据上的收付款不能大于本单金额，请确认后重试!";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 验证账单的基础资料
        /// </summary>
        /// <returns></returns>
        private ResultData BillIndexProcess(DbHelper dbHelper, int billIndexRowID)
        {
            // The checks run in a fixed order. The first failure returns a ResultData with
            // returnid -2; passing all of them returns returnid 0.
            string errmsg = null;
            IHashObject record, parentRecord;

            errmsg = this.PreProcess();

            #region 费用单据表头基础资料验证
            if (!string.IsNullOrEmpty(errmsg))
                return new ResultData() { rowid = billIndexRowID, returnid = -2, errmsg = errmsg };

            //检查此单据是否数据重复
            errmsg = BillCodeProcessAction.BillIndexCodeRepetitionCheck(this.BillCode, dbHelper);
            if (!string.IsNullOrEmpty(errmsg))
                return new ResultData() { rowid = billIndexRowID, returnid = -2, errmsg = errmsg };

            //基础验证
            if (this.BillType == 36)
                errmsg = this.BaseChecker(enumBaseInfoChecker.Stype
                    | enumBaseInfoChecker.DealBtype
                    | enumBaseInfoChecker.Btype
                    | enumBaseInfoChecker.Etype
                    | enumBaseInfoChecker.Department
                    | enumBaseInfoChecker.Currency, dbHelper);
            else if (this.BillType == 158)
                errmsg = this.BaseChecker(enumBaseInfoChecker.Stype
                    | enumBaseInfoChecker.Etype
                    | enumBaseInfoChecker.Department
                    | enumBaseInfoChecker.Currency, dbHelper);
            // The base checks depend on type. Type 36 checks store, deal unit, unit, employee,
            // department and currency; type 158 checks store, employee, department and currency.
            // Any other type keeps the empty errmsg left by the duplicate-code check.
            if (!string.IsNullOrEmpty(errmsg))
                return new ResultData() { rowid = billIndexRowID, returnid = -2, errmsg = errmsg };

            //判断往来科目是否在系统中存在
            if (this.BillType == 36)
            {
                // For type 36 the counter account comes from one of two places. An imported code
                // must exist in the bill's branch and must not be a parent (SonNum > 0). With no
                // code, GetAcAccountIdExpense supplies the account.
                if (!string.IsNullOrEmpty(this.AtypeName))
                {
                    dbHelper.AddParameter("@usercode", AtypeName);
                    dbHelper.AddParameter("@stypeid", this.StypeID);
                    record = dbHelper.SelectFirstRow("SELECT typeid FROM dbo.Ac_Account WHERE UserCode = @usercode AND StypeId = @stypeid");
                    if (record == null)
                    {
                        return new ResultData() { rowid = billIndexRowID, returnid = -2, errmsg = string.Format("【{0}往来科目编号在对应的分支机构会计科目里不存在，不能导入！】", this.AtypeName) };
                    }
                    // The parameters are added again for the second lookup, which finds the same
                    // account only if it has children.
                    dbHelper.AddParameter("@usercode", AtypeName);
                    dbHelper.AddParameter("@stypeid", this.StypeID);
                    parentRecord = dbHelper.SelectFirstRow("SELECT typeid FROM dbo.Ac_Account WHERE UserCode = @usercode AND StypeId = @stypeid AND SonNum > 0");
                    if (parentRecord != null)
                    {
                        return new ResultData() { rowid = billIndexRowID, returnid = -2, errmsg = string.Format("【{0}往来科目编号为父节点，不能导入！】", this.AtypeName) };
                    }
                    this.AcAccountID = record.GetValue<string>("typeid", string.Empty);
                }else
                  errmsg = AcAccountProcessAction.GetAcAccountIdExpense(this.StypeID, this.BillType, this.BtypeID, this.CurrencyID, out this.AcAccountID, dbHelper, this.configInfo);
                if (!string.IsNullOrEmpty(errmsg))
                    return new ResultData() { rowid = billIndexRowID, returnid = -2, errmsg = errmsg };

                // The query returns a row only when the account, looked up through the branch's
                // VerifyID, allows the bill's currency. That means its Cid equals @cid (with Cid
                // not 0 or -1), or Cid is 0, or Cid is -1 and @cid is 1.
                string strSQL = 
@" SELECT 1 WHERE EXISTS (SELECT 1 FROM Ac_Account a JOIN Stype b ON a.StypeId=b.VerifyID WHERE b.TypeId=@stypeid AND (a.cid NOT IN (0,-1) AND a.Cid=@cid OR a.Cid=0 OR a.Cid=-1 AND @cid=1) AND a.TypeId=@atypeid1 ) ";
                dbHelper.AddParameter("@stypeid", this.StypeID);
                dbHelper.AddParameter("@cid", this.CurrencyID);
                dbHelper.AddParameter("@atypeid1", this.AcAccountID);
                if (dbHelper.ExecuteScalerSQL(strSQL) == null)
                {
                    // A currency mismatch fails the import only when the account system is in use;
                    // otherwise it is ignored.
                    if (this.configInfo.isuseacsystem)
                    {
                        return new ResultData() { rowid = billIndexRowID, returnid = -2, errmsg = "单据币种与往来科目核算币种不一致" };
                    }
                }
            }

            //判断收付款账户(科目编号)是否在系统中存在
            if (!string.IsNullOrEmpty(this.AcItemUserCode))
            {
                // With a payment account code, a missing paid amount becomes 0 and the account is
                // resolved into ATypeID.
                if (NTotalInMoney == DefaultNumberValue.PI) NTotalInMoney = 0;
                errmsg = AcItemsProcessAtion.Process(this.AcItemName, this.StypeID,
                                                 this.AcItemUserCode, out this.ATypeID,
                                                 dbHelper, this.configInfo, AcItemType.ZHItem);
            }
            else
            {
                // Without a payment account code, type 36 accepts the bill only if no paid amount
                // was given, and then zeroes both paid amounts. Every other type needs a payment
                // account.
                if (this.BillType == 36)
                {
                    if (NTotalInMoney != DefaultNumberValue.PI)
                    {
                        errmsg = "填入了收付款金额，收付款账户不能为空";
                    }
                    else
                    {
                        NTotalInMoney = 0;
                        TotalInMoney = 0;
                    }
                }
                else
                {
                    errmsg = "现金费用单付款账户不能为空";
                }
            }

            // The paid amount must fit within the decimal places and the size allowed for totals.
            if (!NumericalProcessAction.CheckNumberLength(this.NTotalInMoney, NumericalProcessAction.NumberType.Total))
                errmsg = "实付金额小数位数不能大于" + NumericalProcessAction.GetDigitByType(NumericalProcessAction.NumberType.Total) + "位!";

            if (!NumericalProcessAction.CheckDecimalSizeByType(this.NTotalInMoney, NumericalProcessAction.NumberType.Total))
                errmsg = "实付金额过大, 请确认后重试!";

            //判断是否基础资料没通过验证，返回
            if (!string.IsNullOrEmpty(errmsg))
                return new ResultData() { rowid = billIndexRowID, returnid = -2, errmsg = errmsg };

            // A missing AlertDay defaults to 9999. A supplied value must lie strictly between 0
            // and 9999.
            if (AlertDay.Equals(DefaultNumberValue.PI))
                AlertDay = 9999;
            else
                if (AlertDay <= 0 || AlertDay >= 9999)
                    return new ResultData() { rowid = billIndexRowID, returnid = -2, errmsg = "收付款期限必须大于零且小于9999!" };

            // The pattern accepts only digit strings containing a nonzero digit, so "30" passes
            // while "30.5" and "0" do not.
            string pattern = @"^[0-9]*[1-9][0-9]*$";
            if (!Regex.IsMatch(this.AlertDay.ToString(), pattern))
                return new ResultData() { rowid = billIndexRowID, returnid = -2, errmsg = "收付款期限必须为整数!" };

            //表头验证成功
            return new ResultData() { rowid = billIndexRowID, returnid = 0, errmsg = "表头验证通过!" };

            #endregion

        }

        /// <summary>
        /// The header, details and brand rows are written in one transaction. An exception rolls it
        /// back, and its message becomes the result. A header error returns false right away,
        /// before any commit. SaveDetails and SaveBillMulBrand return null and report failure by
        /// throwing, so on success result ends null and Save returns true.
        /// </summary>
        public bool Save(out string result)
        {
            result = string.Empty;
            using (DbHelper dbHelper = ImportUtils.CreateDbHelper(this.connectData))
            {
                dbHelper.BeginTransaction();
                try
                {
                    //保存单据主表记录
                    result = this.SaveBillIndex(dbHelper);
                    if (result != string.Empty)
                        return false;
                    //保存单据明细
                    result = this.SaveDetails(dbHelper);
                    result = this.SaveBillMulBrand(dbHelper);

                    if (dbHelper.HasBegunTransaction)
                        dbHelper.CommitTransaction();
                }
                catch (Exception e)
                {
                    if (dbHelper.HasBegunTransaction)
                        dbHelper.RollbackTransaction();
                    result = e.Message;
                }
            }
            return string.IsNullOrEmpty(result);
        }

        public string SaveBillIndex(DbHelper dbHelper)
        {
            // Copies the bill's fields into a BaseBillIndexModel and saves it on Save's helper.
            // The new header id is kept in BillNumberID for the detail and brand writes.
            BaseBillIndexModel billindex = new BaseBillIndexModel();

            //属性赋值
            billindex.dbHelper = dbHelper;
            billindex.BillCode = this.BillCode;
            billindex.BillDate = this.BillDate;
            billindex.StypeId = this.StypeID;
            billindex.DealBtypeId = this.DealBtypeID;
            billindex.BtypeId = this.BtypeID;
            billindex.EtypeId = this.EmployeeID;
            billindex.DTypeId = this.DepartmentID;
            billindex.Cid = this.CurrencyID;
            billindex.Explain = this.Explain;
            billindex.Comment = this.Comment;
            billindex.AtypeId1 = this.AcAccountID;
            billindex.NCompleteTotal = this.NCompleteTotal;
            billindex.CompleteTotal = this.CompleteTotal;
            billindex.NTotalMoney = this.NTotalMoney;
            billindex.TotalMoney = this.TotalMoney;
            billindex.Rate = this.CurrencyRate;
            billindex.BillType = this.BillType;
            billindex.Checke = this.MakerUserID;
            billindex.IsIni = false;
            billindex.AtypeId = ATypeID;
            // For type 158 the paid amounts are set equal to the bill totals before being stored.
            if (this.BillType == 158)
            {
                this.TotalInMoney = this.TotalMoney;
                this.NTotalInMoney = this.NTotalMoney;
            }
            billindex.TotalInMoney = this.TotalInMoney;
            billindex.NTotalInMoney = this.NTotalInMoney;
            // A missing AlertDay is stored as 9999. Otherwise the decimal is cast to int, which
            // drops any fraction.
            billindex.AlertDay = AlertDay == DefaultNumberValue.PI ? 9999 : (int)AlertDay;

            int billNumberID;
            string result = billindex.Save(out billNumberID);
            this.BillNumberID = billNumberID;

            try
            {
                // The payment account row is inserted only when ATypeID was resolved. A failure is
                // logged and turned into a fixed message instead of being thrown, so it comes back
                // as the returned string.
                if (!string.IsNullOrEmpty(ATypeID))
                {
                    dbHelper.AddParameter("@Total", this.TotalInMoney);
                    dbHelper.AddParameter("@NTotalMoney", this.NTotalInMoney);
                    dbHelper.AddParameter("@BillNumberID", this.BillNumberID);
                    dbHelper.AddParameter("@atypeid", this.ATypeID);
                    dbHelper.AddParameter("@comment", string.Empty);
                    dbHelper.AddParameter("@vipcardid", -1);
                    dbHelper.AddParameter("@tradeno", string.Empty);
                    dbHelper.AddParameter("@paytype", 0);
                    dbHelper.AddParameter("@billtype", BillType);
                    dbHelper.AddParameter("@viptotal", 0);
                    dbHelper.ExecuteReturnValueProcedure("Gp_InsertMultAtype");
                }
                
            }
            catch (Exception err)
            {
                Carpa.Logging.Log.Error("ExpenseBillModel.Gp_InsertMultAtype", err);
                result = "保存收付款账户信息失败！";
            }
            return result;
        }

        public string SaveBillMulBrand(DbHelper dbHelper)
        {
            // Runs GP_InsertMoneyBillMulBrand for the saved bill number and always returns null;
            // errors surface as exceptions.
            dbHelper.AddParameter("@BillNumberId", BillNumberID);
            dbHelper.ExecuteNonQueryProcedure("GP_InsertMoneyBillMulBrand");
            return null;
        }

        public string SaveDetails(DbHelper dbHelper)
        {
            // Each detail becomes one untyped row in list order, filled in the order of the col
            // array, with ShowOrder counting up from 1.
            string[] col = new string[] { "ATypeId", "Total", "Comment", "NTotal", "DTypeId", "ETypeId", "ShowOrder", "LanvatoTypeId" };
            DataTable dt = new DataTable();
            for (int i = 0; i < col.Length; i++)
            {
                dt.Columns.Add(col[i]);
            }
            int ShowOrder = 1;
            foreach (var item in Details1)
            {
                DataRow drNew = dt.NewRow();
                int j = 0;
                drNew[col[j++]] = item.AtypeId;
                drNew[col[j++]] = item.Total;
                drNew[col[j++]] = item.DetailComment;
                drNew[col[j++]] = item.NTotal;
                drNew[col[j++]] = item.Dtypeid;
                drNew[col[j++]] = item.Etypeid;
                drNew[col[j++]] = ShowOrder++;
                drNew[col[j++]] = item.LanvatoTypeId;
                dt.Rows.Add(drNew);
            }

            try
            {
                // Any failure of GP_InsertMoneyBillDT is rethrown with a generic message, which
                // Save catches to roll back the transaction.
                dbHelper.AddParameter("@BillNumberId", BillNumberID);
                dbHelper.AddParameter("@STypeID", StypeID);
                dbHelper.AddParameter("@tb", dt);
                dbHelper.ExecuteNonQueryProcedure("GP_InsertMoneyBillDT");
            }
            catch (Exception)
            {
                throw new Exception("创建单据明细失败！");
            }

            return null;
        }
        #endregion
    }
}
