/*
 * Gathers helpers that bill pages call to read and prepare bill data: base-info lookups, bill
 * numbering through Gp_GetBillCode, header defaults, attachment, settlement and state checks,
 * store delivery bills split between PosAllotApplyBillIndex and DeliveryBill, and unit display
 * text. Most queries return IHashObject rows under lower-case aliases so page code reads them by
 * fixed keys. Methods that take a DbHelper add their parameters to the caller's helper and run on
 * it; the others open their own helper with AppUtils.CreateDbHelper and dispose it in a using
 * block. Settings come from SysData, Userconfig and the current UserInfo.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Common;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 单据公共方法
    /// </summary>
    public static class BillUtils
    {
        /// <summary>把一行转成以列名为键的哈希</summary>
        public static IHashObject ConvertHashFromRow(DataRow row)
        {
            // One key per column of the row's table, named exactly as the column is spelled, with
            // the cell value as read.
            HashObject hash = new HashObject();
            foreach (DataColumn column in row.Table.Columns)
                hash[column.ColumnName] = row[column];
            return hash;
        }

        /// <summary>
        /// 按编号或名称查一条基本信息（Web_QueryBaseInfo）：type 为 1 职员、2 客户、3 供应商、4 仓库、14 商品；没有时为 null
        /// </summary>
        public static IHashObject QueryBaseInfo(string type, string usercodeOrfullname)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@type", type);
                dbHelper.AddParameter("@usercodeOrfullname", usercodeOrfullname);
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                // Only the first row of the procedure's result is used; an empty result gives
                // null, so callers check before reading fields.
                IHashObjectList rows = dbHelper.ProcedureSelect("Web_QueryBaseInfo");
                return rows.Count == 0 ? null : rows[0];
            }
        }

        #region 单据编号

        /// <summary>该单据类型按编号规则（含职员、仓库、部门）自动编号：Userconfig 的 autobillcode+单据类型 项为 1</summary>
        public static bool IfAutoBillCode(DbHelper dbHelper, int billType)
        {
            // The setting name is the prefix plus the bill type number, e.g. bill type 11 reads
            // the row named autobillcode11.
            dbHelper.AddParameter("@configname", "autobillcode" + billType);
            object value = dbHelper.ExecuteScalerSQL("SELECT Value FROM Userconfig WHERE ConfigName=@configname");
            // A missing row yields null, which Convert.ToString turns into an empty string, so an
            // absent setting counts as not automatic.
            return Convert.ToString(value) == "1";
        }

        /// <summary>按日期流水生成单据编号（Gp_GetBillCode）</summary>
        public static string GetBillCode(DbHelper dbHelper, int billType, string month, string day, string billFlag, string billDate, string stypeId, string billNumberId)
        {
            // Date-based numbering: the department and employee slots of the private overload are
            // passed empty, so month and day drive the code.
            return GetBillCode(dbHelper, billType, month, day, string.Empty, string.Empty, billFlag, billDate, stypeId, billNumberId);
        }

        /// <summary>按编号规则生成单据编号（Gp_GetBillCode），规则中可含经手人、仓库、部门</summary>
        public static string GetBillCodeX(DbHelper dbHelper, int billType, string eFullName, string kFullName, string dFullName, string billFlag, string billDate, string stypeId, string billNumberId)
        {
            // Rule-based numbering reuses the same overload: the employee and stock names go into
            // the month and day slots, the department name into @DFullName, and the employee name
            // also into @CEFullName.
            return GetBillCode(dbHelper, billType, eFullName, kFullName, dFullName, eFullName, billFlag, billDate, stypeId, billNumberId);
        }

        private static string GetBillCode(DbHelper dbHelper, int billType, string month, string day, string dFullName, string ceFullName, string billFlag, string billDate, string stypeId, string billNumberId)
        {
            // @BCode is an output parameter seeded empty; Gp_GetBillCode writes the new code into
            // it.
            dbHelper.AddOutputParameter("@BCode", string.Empty);
            dbHelper.AddParameter("@BType", billType);
            dbHelper.AddParameter("@MONTH", month);
            dbHelper.AddParameter("@DAY", day);
            dbHelper.AddParameter("@BillDate", billDate);
            dbHelper.AddParameter("@BillFlag", billFlag);
            dbHelper.AddParameter("@STypeid", stypeId);
            dbHelper.AddParameter("@DFullName", dFullName);
            dbHelper.AddParameter("@CEFullName", ceFullName);
            dbHelper.AddParameter("@BillNumberId", billNumberId);
            dbHelper.ExecuteNonQueryProcedure("Gp_GetBillCode");
            // A null or non-string output yields an empty string, so callers never receive null.
            return dbHelper.OutputParameters["@BCode"] as string ?? string.Empty;
        }

        #endregion

        #region 单据的表头信息

        /// <summary>单据的往来科目（物资属性）：没有时取分支机构、单据类型的默认值（Web_GetAtype），写入 atypeid1、atypeid1name</summary>
        public static void GetAtypeId1(IHashObject bill)
        {
            // An atypeid1 already on the bill is kept; the procedure is only asked when it is
            // empty.
            if (!string.IsNullOrEmpty(bill.GetValue<string>("atypeid1", string.Empty))) return;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("stypeid", bill.GetValue<string>("stypeid", string.Empty));
                dbHelper.AddParameter("billtypeid", bill.GetValue<int>("billtype", 0));
                dbHelper.AddParameter("OperatorId", UserInfo.UserID);
                IHashObjectList rows = dbHelper.ProcedureSelect("Web_GetAtype");
                // With no default row both atypeid1 and atypeid1name are set to empty strings, so
                // both keys exist afterwards.
                bill["atypeid1"] = rows.Count == 0 ? string.Empty : rows[0].GetValue<string>("atypeid1", string.Empty);
                bill["atypeid1name"] = rows.Count == 0 ? string.Empty : rows[0].GetValue<string>("atypeid1name", string.Empty);
            }
        }

        /// <summary>新单带出操作员的分支机构：启用分支机构且操作员属于某分支机构</summary>
        public static bool GetManSty()
        {
            return SysData.IfSType && !string.IsNullOrEmpty(UserInfo.StypeID);
        }

        /// <summary>单据有附件（BillAttachFiles）</summary>
        public static bool BillIsIncludeFile(string billNumberId, int billType)
        {
            int id;
            // A non-numeric, zero or negative id means an unsaved bill, so false is returned
            // without a query.
            if (!int.TryParse(billNumberId, out id) || id <= 0) return false;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billnumberid", id);
                dbHelper.AddParameter("@billtype", billType);
                // TOP 1 1 only tests existence; any matching attachment row makes the result true.
                return dbHelper.SelectFirstRow("SELECT TOP 1 1 FROM BillAttachFiles WHERE BillNumberID=@billnumberid AND BillType=@billtype") != null;
            }
        }

        /// <summary>单据已结算的金额（BillIndex 的 CompleteTotal）；新单为 0</summary>
        public static decimal Billincompletetotal(string billNumberId, string billType)
        {
            int id;
            // Ids that are not positive numbers return 0 without a query.
            if (!int.TryParse(billNumberId, out id) || id <= 0) return 0;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billnumberid", id);
                dbHelper.AddParameter("@billtype", billType);
                object total = dbHelper.ExecuteScalerSQL("SELECT CompleteTotal FROM BillIndex WHERE BillNumberId=@billnumberid AND BillType=@billtype");
                // A missing BillIndex row and a NULL CompleteTotal both give 0.
                return total == null || total is DBNull ? 0 : Convert.ToDecimal(total);
            }
        }

        #endregion

        #region 门店配送类单据（索引在 PosAllotApplyBillIndex，明细在 DeliveryBill）

        /// <summary>新的商品类单据：新单号、今天的日期、草稿，经手人、部门、分支机构取当前操作员的，明细为空，编号按规则生成</summary>
        public static IHashObject NewGoodsBill(DbHelper dbHelper, int billType)
        {
            HashObject bill = new HashObject();
            // -1 marks the bill as unsaved; the id checks in this class treat every non-positive
            // id the same way.
            bill["billnumberid"] = -1;
            bill["billtype"] = billType;
            bill["billdate"] = AppUtils.GetCruDate();
            bill["draft"] = 1;
            bill["etypeid"] = UserInfo.UserID;
            bill["efullname"] = UserInfo.UserName;
            bill["dtypeid"] = UserInfo.DepartmentID;
            bill["dfullname"] = UserInfo.DepartmentName;
            bill["stypeid"] = UserInfo.StypeID;
            bill["sfullname"] = UserInfo.SFullName;
            // An empty details list lets the page bind the grid before any line is added.
            bill["details"] = new HashObjectList();
            return AppServerUtils.GetNewBillCode(bill);
        }

        /// <summary>门店配送类单据的表头：出货仓库（ktypeid、ktypeidout）、入货仓库（inktypeid、ktypeidin）及各名称；没有该单据时为 null</summary>
        public static IHashObject LoadDeliveryBillIndex(DbHelper dbHelper, int billNumberId)
        {
            dbHelper.AddParameter("@billnumberid", billNumberId);
            // The outgoing stock id and name are selected under both ktypeid/kfullname and
            // ktypeidout/kfullnameout, and the incoming id as both inktypeid and ktypeidin, so
            // pages using either key set find them; ISNULL turns a missing stock into empty
            // strings. All joins are LEFT JOINs, so a bill whose stock, employee, department or
            // branch row is gone still loads. SelectFirstRow gives null when no index row has this
            // id.
            return dbHelper.SelectFirstRow(@"SELECT a.*,a.ApplyEtypeId AS etypeid,e.FullName AS efullname,d.FullName AS dfullname,s.FullName AS sfullname,
                ISNULL(a.KtypeId,'') AS ktypeid,ISNULL(a.KtypeId,'') AS ktypeidout,ISNULL(k1.FullName,'') AS kfullname,ISNULL(k1.FullName,'') AS kfullnameout,
                ISNULL(a.InKtypeId,'') AS inktypeid,ISNULL(a.InKtypeId,'') AS ktypeidin,ISNULL(k2.FullName,'') AS kfullnamein
                FROM PosAllotApplyBillIndex a
                LEFT JOIN Stock k1 ON k1.typeId=a.KtypeId LEFT JOIN Stock k2 ON k2.typeId=a.InKtypeId
                LEFT JOIN employee e ON e.typeId=a.ApplyEtypeId LEFT JOIN Department d ON d.typeid=a.DtypeId LEFT JOIN SType s ON s.TypeId=a.StypeId
                WHERE a.BillNumberId=@billnumberid");
        }

        /// <summary>门店配送类单据的明细（details）：出、入仓库与货位，数量、单价、金额，计量单位，尚未验收的辅助数量（mnotcheckqty）</summary>
        public static void LoadDeliveryBillDetails(DbHelper dbHelper, IHashObject bill)
        {
            // The id is read from the bill itself, so it is expected to be filled first, for
            // example by LoadDeliveryBillIndex; a missing key queries id 0.
            dbHelper.AddParameter("@billnumberid", bill.GetValue<int>("billnumberid", 0));
            // In mnotcheckqty a NULL or 0 unit rate is replaced by 1 to avoid dividing by zero;
            // e.g. Qty 24, CheckQty 6, BackQty 0, MUnitRate 12 gives (24-6-0)/12 = 1.5. The INNER
            // JOIN on PType drops lines whose product row is missing, and ShowOrder keeps the
            // entry order.
            IHashObjectList details = dbHelper.Select(@"SELECT d.ID AS id,d.PtypeId AS typeid,p.UserCode AS usercode,p.FullName AS fullname,
                d.ktypeidout AS ktypeid,d.ktypeidout,k1.FullName AS kfullname,d.CargoIDout AS outcargoid,d.CargoIDout AS cargoidout,c1.FullName AS cargofullnameout,
                d.ktypeidin AS ktypeid2,d.ktypeidin,k2.FullName AS kfullname2,d.CargoIDin AS incargoid,d.CargoIDin AS cargoidin,c2.FullName AS cargofullnamein,
                d.ItemID AS itemid,d.IsCombined AS iscombined,d.GoodsNumber AS goodsnumber,d.ProduceDate AS producedate,d.ValidDate AS validdate,
                d.Qty AS qty,d.Price AS price,d.Total AS total,d.UnitID AS unitid,d.MUnitID AS munitid,d.MQty AS mqty,d.MUnitRate AS munitrate,d.MUnitMsg AS munitmsg,
                d.MPrice AS msaleprice,d.NUnitID AS nunitid,d.NUnitRate AS nunitrate,d.NQty AS nqty,d.NUnitMsg AS nunitmsg,d.Comment AS base,
                d.GoodsCostPrice AS costprice,d.GoodsCostTotal AS costtotal,d.CheckQty AS checkqty,
                (ISNULL(d.Qty,0)-ISNULL(d.CheckQty,0)-ISNULL(d.BackQty,0))/CASE WHEN ISNULL(d.MUnitRate,0)=0 THEN 1 ELSE d.MUnitRate END AS mnotcheckqty
                FROM DeliveryBill d INNER JOIN PType p ON p.typeId=d.PtypeId
                LEFT JOIN Stock k1 ON k1.typeId=d.ktypeidout LEFT JOIN Stock k2 ON k2.typeId=d.ktypeidin
                LEFT JOIN CargoType c1 ON c1.CargoID=d.CargoIDout LEFT JOIN CargoType c2 ON c2.CargoID=d.CargoIDin
                WHERE d.BillNumberId=@billnumberid ORDER BY d.ShowOrder");
            // Replaces any details list already on the bill.
            bill["details"] = details;
        }

        #endregion

        #region 商品类单据页面的其他信息

        /// <summary>价格类型（PriceNameSet：id、fieldname、name，未改名的用默认名）</summary>
        public static IHashObjectList GetPriceTypeList()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // NULLIF turns an empty SetName into NULL so ISNULL falls back to DefaultName; the
                // table's FiledName column is exposed under the key fieldname.
                return dbHelper.Select("SELECT Id AS id,FiledName AS fieldname,ISNULL(NULLIF(SetName,''),DefaultName) AS name FROM PriceNameSet ORDER BY Id");
            }
        }

        /// <summary>仓库的打印信息：stockInfo 中 ktypeid 所指仓库的各项写入 stockInfo</summary>
        public static void GetStockPrintInfo(DbHelper dbHelper, IHashObject stockInfo)
        {
            dbHelper.AddParameter("@ktypeid", stockInfo.GetValue<string>("ktypeid", string.Empty));
            IHashObject stock = dbHelper.SelectFirstRow("SELECT * FROM Stock WHERE typeId=@ktypeid");
            // Every Stock column is copied into stockInfo; when no stock matches, stockInfo is
            // left as it was.
            if (stock != null) stock.CopyTo(stockInfo);
        }

        /// <summary>仓库的默认货位（cargoid、fullname）；没有时为空的哈希</summary>
        public static IHashObject QueryCagoInfo(DbHelper dbHelper, string ktypeid)
        {
            dbHelper.AddParameter("@KtypeID", ktypeid ?? string.Empty);
            // A null ktypeid is queried as an empty string, only a non-deleted default cargo
            // matches, and no match returns an empty hash instead of null.
            return dbHelper.SelectFirstRow("SELECT CargoID AS cargoid,FullName AS fullname FROM CargoType WHERE KtypeID=@KtypeID AND IsDefault=1 AND deleted=0") ?? new HashObject();
        }

        /// <summary>单据状态：按单据索引（BillIndex）的过账、红冲标记，同券单据页的规则（CouponBillService.GetBillState）</summary>
        public static BillState GetBillState(string billNumberId, int billType)
        {
            int id;
            // Ids that are not positive numbers are new bills and get SateNull without a query.
            if (!int.TryParse(billNumberId, out id) || id <= 0) return BillState.SateNull;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billnumberid", id);
                dbHelper.AddParameter("@billtype", billType);
                IHashObject bill = dbHelper.SelectFirstRow("SELECT BillNumberId AS billnumberid,IfCheck AS ifcheck,Draft AS draft,RedWord AS redword FROM BillIndex WHERE BillNumberId=@billnumberid AND BillType=@billtype");
                // The index columns are aliased to the lower-case keys handed to
                // CouponBillService.GetBillState; a missing index row also gives SateNull.
                return bill == null ? BillState.SateNull : CarpaServer.Coupon.CouponBillService.GetBillState(bill);
            }
        }

        /// <summary>改了该控件后要不要重取单据编号：日期总要（流水号按日）；其他控件在该单据类型按规则编号时才要</summary>
        public static bool IfReGetBillCode(DbHelper dbHelper, int billType, string controlName)
        {
            // The case-insensitive billdate test short-circuits, so the Userconfig query only runs
            // for other controls.
            return string.Equals(controlName, "billdate", StringComparison.OrdinalIgnoreCase) || IfAutoBillCode(dbHelper, billType);
        }

        /// <summary>
        /// 会员卡适用于该分支机构：未启用分支机构或没有分支机构时适用；否则该卡在 nVipCardSignStype 中没有行（不限分支机构）或有该分支机构的行时适用。
        /// ktypeid 为门店仓库，这里不限
        /// </summary>
        public static bool CheckVipCardApplyStype(DbHelper dbHelper, string vipCardId, string stypeId, string ktypeid)
        {
            // With branches disabled or no branch given the card is accepted without any query.
            if (!SysData.IfSType || string.IsNullOrEmpty(stypeId)) return true;
            dbHelper.AddParameter("@vipcardid", vipCardId);
            dbHelper.AddParameter("@stypeid", stypeId);
            // The card must exist in nVipCardSign; it then passes if it has no nVipCardSignStype
            // rows at all or has a row for this branch, so a card limited to other branches fails.
            return dbHelper.SelectFirstRow("SELECT TOP 1 1 FROM nVipCardSign v WHERE v.VipCardID=@vipcardid AND (NOT EXISTS(SELECT 1 FROM nVipCardSignStype s WHERE s.VipCardID=v.VipCardID) OR EXISTS(SELECT 1 FROM nVipCardSignStype s WHERE s.VipCardID=v.VipCardID AND s.StypeId=@stypeid))") != null;
        }

        #endregion

        /// <summary>单据的品牌结算信息（Gp_QueryBillLanvatoInfo）：商品单据、收付款单据、单据类型与明细行（-1 为整单）</summary>
        public static IHashObjectList GetGoodsBillLanvatoInfo(string goodsBillId, int billType, string moneyBillId, int detailId)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@GoodsBillId", goodsBillId);
                dbHelper.AddParameter("@MoneyBillId", moneyBillId);
                dbHelper.AddParameter("@BillType", billType);
                dbHelper.AddParameter("@DetailId", detailId);
                return dbHelper.ProcedureSelect("Gp_QueryBillLanvatoInfo");
            }
        }

        /// <summary>
        /// 单据打印的往来单位信息：往来单位（dealbtypeid，没有时 btypeId）的各列，及其在该分支机构、币种下除本单外的应收应付（Web_GetBtypeArApTotal）
        /// </summary>
        public static IHashObject GetBtypePrintInfo(DbHelper dbHelper, string dealbtypeid, string stypeId, int cid, string billnumberid, string btypeId)
        {
            // dealbtypeid takes precedence; btypeId is used only when it is null or empty.
            string typeid = string.IsNullOrEmpty(dealbtypeid) ? btypeId : dealbtypeid;
            dbHelper.AddParameter("@typeid", typeid ?? string.Empty);
            // When no btype row matches, an empty hash is used so the totals can still be
            // attached.
            IHashObject info = dbHelper.SelectFirstRow("SELECT * FROM btype WHERE typeid=@typeid") ?? new HashObject();
            dbHelper.AddParameter("@btypeid", typeid ?? string.Empty);
            dbHelper.AddParameter("@stypeid", stypeId ?? string.Empty);
            dbHelper.AddParameter("@cid", cid);
            dbHelper.AddParameter("@billnumberid", billnumberid);
            IHashObjectList totals = dbHelper.ProcedureSelect("Web_GetBtypeArApTotal");
            // Only the first row of Web_GetBtypeArApTotal is copied into the result; with no rows
            // the hash holds just the btype columns.
            if (totals.Count > 0) totals[0].CopyTo(info);
            return info;
        }

        #region 计量单位的显示

        /// <summary>数的文本去掉小数末尾的 0（2.5000 为 2.5，3.0000 为 3）</summary>
        public static string ReplaceZero(string number)
        {
            // Only text with a decimal point is trimmed, otherwise 100 would lose its zeros; zeros
            // go first, then a bare point, so 3.0000 becomes 3. and then 3. Null is returned as
            // null.
            return number != null && number.Contains(".") ? number.TrimEnd('0').TrimEnd('.') : number;
        }

        /// <summary>
        /// 一行的辅助单位显示：有大、小两个单位（unit2、unit1）及换算率（unitrate1）时，按基本数量（qty，isunit2 为 1 时是大单位数量）
        /// 写出 assistantunit（如 2箱3个）与 customassistantunit（大单位的数量，如 2.25箱）
        /// </summary>
        public static IHashObject ChangeAssistantUnit(IHashObject data)
        {
            string unit1 = data.GetValue<string>("unit1", string.Empty), unit2 = data.GetValue<string>("unit2", string.Empty);
            decimal rate = data.GetValue<decimal>("unitrate1", 0), qty = data.GetValue<decimal>("qty", 0);
            // Without both unit names, or with a zero rate, nothing is written and the row comes
            // back unchanged, which also avoids dividing by zero.
            if (unit1 == string.Empty || unit2 == string.Empty || rate == 0) return data;
            // isunit2 0 means qty is in the small unit, so the big quantity is qty/rate and the
            // base quantity is qty; otherwise qty is already in big units and the base is
            // qty*rate.
            decimal bigQty = data.GetValue<decimal>("isunit2", 0) == 0 ? AppUtils.Round(qty / rate, 4) : qty;
            decimal baseQty = data.GetValue<decimal>("isunit2", 0) == 0 ? qty : qty * rate;
            // Trace with rate 12, unit2 箱, unit1 个: qty 27 and isunit2 0 give bigQty 2.25, whole
            // 2, rest 27-24 = 3, so 2箱3个 and 2.25箱; qty 2.5 with isunit2 1 gives base 30, whole 2,
            // rest 6, so 2箱6个 and 2.5箱.
            decimal whole = Math.Truncate(baseQty / rate);
            decimal rest = AppUtils.Round(baseQty - whole * rate, 4);
            // The remainder is printed with up to four decimals and no trailing zeros; a remainder
            // of 0 still appears, as in 2箱0个.
            data["assistantunit"] = string.Format("{0}{1}{2}{3}", whole, unit2, rest.ToString("0.####"), unit1);
            data["customassistantunit"] = string.Format("{0}{1}", bigQty.ToString("0.####"), unit2);
            return data;
        }

        #endregion
    }
}
