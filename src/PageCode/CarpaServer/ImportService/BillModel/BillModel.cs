/*
 * Checks and resolves one imported expense bill detail row. Process runs its steps in order:
 * amount conversion, account item lookup, then employee and department lookups for bill type
 * "158", or a brand receivable check for bill type "36". Each step fills this object's own id or
 * amount fields. The first step that fails returns a ResultData with returnid -2 and its message.
 * A row that passes every step returns returnid 0.
 */
using Carpa.Web.Script;

namespace CarpaServer.ImportService.BillModel.ExpenseCost
{
    /// <summary>
    /// 费用单
    /// </summary>
    public class ExpenseBillDetail
    {
        /// <summary>
        /// The code, name and text fields are inputs from the import row, while AtypeId, Etypeid,
        /// Dtypeid, LanvatoTypeId and Total are filled in by Process.
        /// </summary>
        public string AtypeUserCode = "";
        public string AtypeId = "";
        public string AtypeUserFullname = "";
        public decimal NTotal = 0;
        public decimal Total = 0;
        public string DetailComment = "";
        public string DetailEmployeeName = "";
        public string Etypeid = "";
        public string DetailDepartmentName = "";
        public string Dtypeid = "";
        public string BrandReceivable = "";
        public string LanvatoTypeId = "";
        /// <summary>
        /// A non-empty importErrMsg after any step ends the method at once, so later steps never
        /// run and the fields they would set keep their earlier values.
        /// </summary>
        public ResultData Process(string stypeid, CarpaServer.ImportService.BillProcessActions.CalcType calcType, decimal currencyRate, Carpa.Web.Script.DbHelper dbHelper, ConfigInfo configInfo, int detailRowID)
        {
            string importErrMsg = null;

            // Total is derived from NTotal using calcType and currencyRate, and a non-empty return
            // means the amount was rejected.
            importErrMsg = ImportService.BillProcessActions.NumericalProcessAction.ProcessNTotal(NTotal, out Total, calcType, currencyRate);
            if (!string.IsNullOrEmpty(importErrMsg))
                return new ResultData() { rowid = detailRowID, returnid = -2, errmsg = importErrMsg };
            //会计科目
            importErrMsg = CarpaServer.ImportService.BillProcessActions.AcItemsProcessAtion.Process(AtypeUserFullname, stypeid, AtypeUserCode, out AtypeId, dbHelper, configInfo, CarpaServer.ImportService.BillProcessActions.AcItemType.FYItem);
            if (!string.IsNullOrEmpty(importErrMsg))
                return new ResultData() { rowid = detailRowID, returnid = -2, errmsg = importErrMsg };
            // Employee and department ids are resolved only for this bill type, so for other types
            // Etypeid and Dtypeid stay as they were.
            if (configInfo.billtype == "158")
            {
                importErrMsg = CarpaServer.ImportService.BillProcessActions.EmployeeProcessAction.Process(DetailEmployeeName, out Etypeid, dbHelper, configInfo);
                if (!string.IsNullOrEmpty(importErrMsg))
                    return new ResultData() { rowid = detailRowID, returnid = -2, errmsg = importErrMsg };
                //部门
                importErrMsg = CarpaServer.ImportService.BillProcessActions.DepartmentProcessAction.Process(DetailDepartmentName, out Dtypeid, dbHelper, configInfo);
                if (!string.IsNullOrEmpty(importErrMsg))
                    return new ResultData() { rowid = detailRowID, returnid = -2, errmsg = importErrMsg };
            }
            if (configInfo.billtype == "36")
            {
                // When the sysdata flag uselanvatotype is 1, the query returns 1 for an empty
                // code, 2 for a code not in lanvato_Commodity, 3 for a code whose SonNum is not 0,
                // and otherwise that code's TypeId. When the flag is off it returns an empty
                // string.
                string sql = @"    IF EXISTS ( SELECT  *
                                    FROM    dbo.sysdata
                                    WHERE   SubName = 'uselanvatotype'
                                            AND SubValue = 1 )
                            BEGIN
                                IF ( @brandreceiva = '' )
                                    BEGIN
                                        SELECT  1 AS r;
                                        RETURN;
                                    END;
                                ELSE
                                    BEGIN
                                        IF NOT EXISTS ( SELECT  *
                                                        FROM    dbo.lanvato_Commodity
                                                        WHERE   UserCode = @brandreceiva )
                                            BEGIN
                                                SELECT  2 AS r;
                                                RETURN;
                                            END;
                                        IF EXISTS ( SELECT  *
                                                    FROM    dbo.lanvato_Commodity
                                                    WHERE   UserCode = @brandreceiva
                                                            AND SonNum <> 0 )
                                            BEGIN
                                                SELECT  3 AS r;
                                                RETURN;
                                            END;
                                        SELECT  TypeId AS r
                                        FROM    dbo.lanvato_Commodity
                                        WHERE   UserCode = @brandreceiva;
                                    END;
                            END;
                            ELSE
                                    BEGIN
                                        SELECT  '' AS r;
                                    END;";
                // The parameter must be added before SelectFirstRow, because the SQL reads
                // @brandreceiva.
                dbHelper.AddParameter("@brandreceiva", BrandReceivable);
                IHashObject param = dbHelper.SelectFirstRow(sql);
                // If no row comes back, the row is not rejected here and LanvatoTypeId keeps its
                // previous value.
                if (param != null) 
                {
                    // A missing r column reads as "0", which matches none of the error codes.
                    if (param.GetValue<string>("r", "0") == "1")
                        importErrMsg = "启用品牌应收管理时，商品品牌编码不能为空";
                    if (param.GetValue<string>("r", "0") == "2")
                        importErrMsg = "录入的商品品牌编码不存在";
                    if (param.GetValue<string>("r", "0") == "3")
                        importErrMsg = "录入的商品品牌编码必须为子类编码";
                    if (!string.IsNullOrEmpty(importErrMsg))
                        return new ResultData() { rowid = detailRowID, returnid = -2, errmsg = importErrMsg };
                    // What reaches this point is either the commodity TypeId or an empty string
                    // when the flag is off, and that value is stored.
                    if (param.GetValue<string>("r", "0") != "1")
                        LanvatoTypeId = param.GetValue<string>("r", "");                  
                }
            }
            return new ResultData() { rowid = detailRowID, returnid = 0, errmsg = "验证通过!" };
        }
    }
}
