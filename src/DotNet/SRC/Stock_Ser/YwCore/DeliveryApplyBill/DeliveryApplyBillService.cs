/*
 * Backs the page for a stock request bill (bill type 326) that names an out warehouse and an in
 * warehouse. Initialize puts either a saved bill or a blank one into the page context, along with
 * column-visibility flags. SaveBill turns the posted hash into a PosAllotApplyBillIndex and stores
 * it in the bill field. Every Check method, OperateLog and SaveBillDetails read that field, so
 * conversion must come first. The header checks each open their own connection, while the log,
 * index, code seed, detail rows and custom columns go through one transactional DbHelper, which
 * SaveBillDetails commits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Vch;
using CarpaServer.Pos;
using System.Collections.Generic;
using CarpaServer.AutoOrder;
using CarpaServer.AutoSaveDraftBill;
using CarpaServer.Service;
using CarpaServer.Vch.NewVch.Utils;
using CarpaServer.Common;

namespace CarpaServer.Stock
{
    [NeedLogin]
    public class DeliveryApplyBillService : GoodsBillService
    {
        /// <summary>
        /// Set by SaveBill from ConvertBillFromHash. CheckBillIndex, the Check methods, OperateLog
        /// and SaveBillDetails all read it, so they only work after that assignment.
        /// </summary>
        private PosAllotApplyBillIndex bill;      
        /// <summary>
        /// A positive billnumberid page parameter loads that bill; otherwise a blank bill is built.
        /// The visibility flags come from the operator's rights on bill type 326.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (PageParams.ContainsKey("billnumberid") && PageParams.GetValue<int>("billnumberid") > 0)
            {
                var dataSource = LoadBill(PageParams.GetValue<int>("billnumberid"));
                Context["DataSource"] = dataSource;
                // Only bill states 0 and 3 leave the grid editable; any other state, for example
                // 1, sets GridReadOnly to "1".
                if (!dataSource.GetValue<int>("billstate").Equals(0)
                    && !dataSource.GetValue<int>("billstate").Equals(3))
                    Context["GridReadOnly"] = "1";
                else
                    Context["GridReadOnly"] = "0";
            }
            else
            {
                // A new bill gets its defaults from DeliveryApplyBillHelper.NewBill, which builds
                // a goods bill for the same type 326.
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    var helper = new DeliveryApplyBillHelper(dbHelper);
                    Context["DataSource"] = helper.NewBill();
                }
            }

            // Rights are looked up with the bill type as a string, and each CanShow result is
            // stored as the matching Visible flag for the page.
            var authority = new OperatorBillAuthority(UserInfo.UserID, Convert.ToString(326));
            var isUnits = UserConfig.DoubleUnit;
            Context["itemidVisible"] = authority.CanShow("itemid");
            Context["standardVisible"] = authority.CanShow("standard");
            Context["typeVisible"] = authority.CanShow("type");
            Context["ktypeidVisible"] = authority.CanShow("ktypeid");
            Context["inkfullnameVisible"] = authority.CanShow("inkfullname");
            Context["isUnits"] = isUnits;
            Context["commentVisible"] = authority.CanShow("comment");
            Context["totalVisible"] = authority.CanShow("total");
        }

        /// <summary>
        /// Converts and validates the posted bill, then writes the log row, index, code seed,
        /// details and custom columns on one DbHelper. It returns a hash holding the id returned by
        /// GP_SavePosAllotApplyBillIndex.
        /// </summary>
        [WebMethod, NeedSyncProxy]
        public IHashObject SaveBill(IHashObject _bill, int operState)
        {
            //转换单据
            bill = ConvertBillFromHash(_bill);
            // Validation runs before the transaction is opened: an edited bill must still exist,
            // then the applicant, department, branch, out warehouse and in warehouse are checked,
            // each reporting through VchUtils.CheckError.
            CheckBillIndex();
            //检查表头信息
            CheckEType();
            CheckDType();
            CheckSType();
            CheckKType("out");
            CheckKType("in");
            // An empty comment is replaced by one built from the in warehouse name, the first
            // detail line's FullName and the applicant name; a non-empty comment is kept as typed.
            var comment = string.IsNullOrEmpty(bill.Comment)
                                                ? string.Format("要货仓库【{0}】申请要【{1}】等货：{2}",
                                                                bill.InKfullname,
                                                                bill.DeliveryApplys[0].FullName,
                                                                bill.ApplyEfullname)
                                                : bill.Comment;
           
            int billnumberid;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // The transaction begun here is committed inside SaveBillDetails, not in this
                // method.
                dbHelper.BeginTransaction();
                billnumberid = -1;
                //保存索引表
                try
                {
                    //记录保存日志
                    OperateLog(dbHelper, bill.BillNumberId > 0 ? "修改" : "保存");
                    // A positive BillNumberId tells the index procedure to update that bill; the
                    // procedure returns the saved id, or a negative code on failure.
                    dbHelper.AddParameter("@BillNumberId", bill.BillNumberId);
                    dbHelper.AddParameter("@BillType", GetBillType());
                    dbHelper.AddParameter("@BillCode", bill.BillCode);
                    dbHelper.AddParameter("@BillDate", bill.BillDate);
                    dbHelper.AddParameter("@ApplyEtypeId", bill.ApplyEtypeId);
                    dbHelper.AddParameter("@StypeId", bill.StypeId);
                    dbHelper.AddParameter("@DtypeId", bill.DtypeId);
                    dbHelper.AddParameter("@KtypeId", bill.KtypeId);
                    dbHelper.AddParameter("@InKtypeId", bill.InKtypeId);
                    dbHelper.AddParameter("@Qty", bill.Qty);
                    dbHelper.AddParameter("@Comment", comment);
                    dbHelper.AddParameter("@Explain", bill.Explain);
                    dbHelper.AddParameter("@checkE", UserInfo.UserID);
                    dbHelper.AddParameter("@OperSate", operState);
                    // CID falls back to 1 when the posted hash has no CID.
                    dbHelper.AddParameter("@CID", _bill.GetValue<int>("CID", 1));
                    dbHelper.AddParameter("@Total", bill.Total);
                    dbHelper.AddParameter("@OperatorId", UserInfo.UserID);
                    billnumberid = dbHelper.ExecuteReturnValueProcedure("GP_SavePosAllotApplyBillIndex");
                    
                }
                catch (Exception er)
                {
                    VchUtils.CheckError(true, er, "系统创建单据索引失败，请确认后重试！");
                    dbHelper.RollbackTransaction();
                }

                // A negative result rolls back. The codes -1, -8, -9, -102 and -2 each have their
                // own message, and any other negative value reaches the generic message with the
                // code appended.
                if (billnumberid < 0)
                {
                    dbHelper.RollbackTransaction();
                    VchUtils.CheckError(billnumberid == -1, "您现在正在使用的是试用版，只被允许做200张演示单据，请向示例软件公司或其当地代理商申请升级更换正版！");
                    VchUtils.CheckError(billnumberid == -8, "期初单据录单日期大于本期开始日期，不能保存！");
                    VchUtils.CheckError(billnumberid == -9, string.Format("系统数据库中已经存在与 [ {0} ] 相同编号的单据，不允许保存！", bill.BillCode));
                    VchUtils.CheckError(billnumberid == -102, "您的激活账套总数已超出限制,请与您的系统管理员联系！");
                    VchUtils.CheckError(billnumberid == -2, "录单日期小于本期开始日期，不能保存！");
                    VchUtils.CheckError(true, "创建单据索引失败，请确认后重试！ {0}", billnumberid);
                }
                else
                {
                    //保存单据编号种子表
                    if (UserConfig.BillCodeCreateTime != "1")
                    {
                        dbHelper.AddParameter("@intBillNumberID", billnumberid);
                        dbHelper.AddParameter("@dBillDate", bill.BillDate);
                        dbHelper.AddParameter("@intBillType", GetBillType());
                        dbHelper.AddParameter("@strBillCode", bill.BillCode);
                        dbHelper.ExecuteNonQueryProcedure("GP_SaveBillCode_Seed");
                    }

                    //保存明细表
                    SaveBillDetails(billnumberid, dbHelper);

                    #region 草稿单据保存时,自定义列,缓存数据处理
                    // These custom-column saves run after SaveBillDetails has committed the
                    // transaction, and they use the new billnumberid copied onto the converted
                    // Bill.
                    Bill passVch = PassVch_Helper.Convert2Class(_bill);
                    passVch.billnumberid = billnumberid;
                    AutoCustomData.CustomBillColumnsSave(_bill, dbHelper, passVch);
                    AutoCustomData.CustomBillDetailColumnsSave(_bill, passVch, dbHelper);
                    #endregion

                }

                // The response carries only billnumberid, the value returned by the index
                // procedure.
                IHashObject dic = new HashObject();
                dic["billnumberid"] = billnumberid;
                return dic;
            }
        }
        //记录操作日志
        private void OperateLog(DbHelper dbHelper, string operateType)
        {
            // Writes one BillOperateLog row for the current bill, with the caller's IP and the
            // server time. ifcheck is 't' only for the operate type "保存" and 'f' for anything
            // else, such as "修改".
            HttpContext context = HttpContext.Current;
            try
            {
                int re;
                string sql = "INSERT INTO BillOperateLog(billnumberid,operatetype,etypeid,OperateTime,ip,billcode,billdate,ifcheck,btypeid,ntotalmoney,billtype) values(@billnumberid,@operatetype,@etypeid,GETDATE(),@ip,@billcode,@billdate,'f',@btypeid,@ntotalmoney,@billtype)";
                if (operateType.Equals("保存"))
                {
                    sql = "INSERT INTO BillOperateLog(billnumberid,operatetype,etypeid,OperateTime,ip,billcode,billdate,ifcheck,btypeid,ntotalmoney,billtype) values(@billnumberid,@operatetype,@etypeid,GETDATE(),@ip,@billcode,@billdate,'t',@btypeid,@ntotalmoney,@billtype)";
                }
                dbHelper.AddParameter("@billnumberid", bill.BillNumberId);
                dbHelper.AddParameter("@operatetype", operateType);
                dbHelper.AddParameter("@etypeid", bill.ApplyEtypeId);
                dbHelper.AddParameter("@ip", context.Request.UserHostAddress);
                dbHelper.AddParameter("@billcode", bill.BillCode);
                dbHelper.AddParameter("@billdate", bill.BillDate);
                dbHelper.AddParameter("@btypeid", "");
                // For this bill btypeid is always an empty string and ntotalmoney is always null.
                dbHelper.AddParameter("@ntotalmoney", null);
                dbHelper.AddParameter("@billtype", bill.BillType);
                re = dbHelper.ExecuteNonQuerySQL(sql);
            }
            catch
            {
                // Any failure is replaced by a fixed message, so the underlying database error
                // text is not passed on.
                throw new Exception("操作日志保存失败!");
            }
        }
        //检查多操作当前单据的情况
        private void CheckBillIndex()
        {
            // Only edits are checked: a positive BillNumberId must still have a row in
            // PosAllotApplyBillIndex, otherwise the draft is reported as invalid or deleted. This
            // lookup uses its own connection, outside the save transaction.
            if (bill.BillNumberId > 0)
            {
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    dbHelper.AddParameter("@BillNumberID", bill.BillNumberId);
                    IHashObject row = dbHelper.SelectFirstRow("select top 1 1 from PosAllotApplyBillIndex where billnumberid=@billnumberid");
                    VchUtils.CheckError(row == null || row.Count == 0, "这是一张无效或者被删除了的草稿单据，请确认后重试！");
                }
            }
        }
        // 保存单据明细
        private void SaveBillDetails(int billnumberid, DbHelper db)
        {
            // Builds one DataTable row per detail line and sends the whole table to
            // GP_InsertDeliveryApplyBillDT, then commits the transaction opened in SaveBill. On
            // any error it rolls back and rethrows a new exception carrying only the message.
            try
            {
                //1.拼凑DataTable
                string[] columns = new string[] { "ID", "BillNumberID", "ShowOrder", "PtypeId", "Qty", "Price", "Total", "UnitID",
                        "MUnitID", "MQty", "MUnitRate", "MUnitMsg", "MPrice", "ItemID", "IsCombined", "Comment", "CargoID", "DeliveryQty" };
                // Columns are added by name only, so each one has the default string type.
                DataTable dt = new DataTable();
                foreach (string column in columns)
                {
                    dt.Columns.Add(column);
                }
                // ID and ShowOrder both start at 1 and rise by one per line, so three details get
                // 1, 2, 3 in both columns.
                var order = 1; //明细序号 每次递增1       
                var Did = 1; //全局序号 每次递增1
                foreach (var detail in bill.DeliveryApplys)
                {
                    // Each product is checked on the transactional helper before its row is built,
                    // so a check error lands in the catch below, which rolls back.
                    CheckDetailsPType(db, detail);
                    DataRow dr = dt.NewRow();
                    dr["ID"] = Did++;
                    dr["BillNumberID"] = billnumberid;
                    dr["ShowOrder"] = order++;
                    dr["PtypeId"] = detail.PtypeId;
                    dr["Qty"] = detail.Qty;
                    dr["Price"] = detail.Price;
                    dr["Total"] = detail.Total;

                    dr["UnitID"] = detail.UnitId;
                    dr["MUnitID"] = detail.MUnitID;
                    dr["MQty"] = detail.MQty;
                    dr["MUnitRate"] = detail.MUnitRate;
                    dr["MUnitMsg"] = detail.MUnitMsg;
                    dr["MPrice"] = detail.MPrice;
                    dr["ItemID"] = detail.ItemId;
                    dr["IsCombined"] = detail.IsCombined;
                    dr["Comment"] = detail.Comment;
                    dr["CargoID"] = detail.CargoID;
                    // DeliveryQty always starts at 0 for a newly saved request line.
                    dr["DeliveryQty"] = 0;

                    dt.Rows.Add(dr);
                }

                //2.保存DataTable

                db.AddParameter("@details", dt);
                db.ExecuteReturnValueProcedure("GP_InsertDeliveryApplyBillDT");
                db.CommitTransaction();
            }
            catch (Exception er)
            {
                db.RollbackTransaction();
                throw new Exception(er.Message);
            }
        }

        /// <summary>
        /// Returns true only when the bill exists and its state is 0, 3 or 4; a missing bill or any
        /// other state gives false.
        /// </summary>
        [NeedSyncProxy, WebMethod]
        public bool CheckBillStateCanInvaild(int billnumberid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                string sqlstr = "SELECT TOP 1 1 FROM PosAllotApplyBillIndex WHERE billnumberid=@billnumberid AND billstate IN (0,3,4)";
                dbHelper.AddParameter("@billnumberid", billnumberid);
                object re = dbHelper.ExecuteScalerSQL(sqlstr);

                if (re != null && re != DBNull.Value)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        //从hash转换要货申请单对象
        private PosAllotApplyBillIndex ConvertBillFromHash(IHashObject _bill)
        {
            // Copies header fields with FromHash, reads the in warehouse from ktypeidin and
            // kfullnamein, and converts each details entry into a DeliveryApplyBill. Total is the
            // sum of the line totals: lines of 10.5 and 4.5 give 15.
            decimal total = 0;
            var bill = new PosAllotApplyBillIndex();

            var details = (IList)_bill["details"];
            var dtlList = new List<DeliveryApplyBill>();

            bill.FromHash(_bill);
            bill.InKtypeId = _bill.GetValue<string>("ktypeidin");
            bill.InKfullname = _bill.GetValue<string>("kfullnamein");
            // i is the 1-based row number shown in the quantity messages.
            int i = 0;

            foreach (IDictionary<string, object> dic in details)
            {
                i++;
                // 检查数量不能为空或负数
                if (String.IsNullOrEmpty(dic["mqty"].ToString() ?? string.Empty))
                {
                    // An empty mqty is reported for row i.
                    VchUtils.CheckError(true, "单据明细第[{0}]行商品数量不能为0！", i);
                }
                else
                {
                    // A non-empty mqty is converted to int, and a negative value is reported for
                    // row i.
                    VchUtils.CheckError(Convert.ToInt32(dic["mqty"]) < 0, "单据明细第[{0}]行商品数量不能为0！", i);
                }
                var dtl = new DeliveryApplyBill();
                dtl.FromDic(dic);
                
                // The product id comes from typeid and the unit price from msaleprice. Both are
                // set after FromDic, so these keys win over any value it assigned.
                dtl.PtypeId = dic["typeid"].ToString();
                dtl.MPrice = Convert.ToDecimal(dic["msaleprice"]);
                
                dtlList.Add(dtl);
                total += (dtl.Total);
            }

            bill.Total = total;

            bill.DeliveryApplys = dtlList;
            return bill;
        }

        [NeedSyncProxy, WebMethod]
        public IHashObject CheckReCode(string billcode, int billnumberid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObject dic = new HashObject();
                // A duplicate code blocks only when BillCodeAllowRepeat is false. Otherwise, or
                // when the code is unique, the result type is "ok" with an empty message.
                ErrorMsgUtil.ErrorMsgKey key = ErrorMsgUtil.ErrorMsgKey.NoError;
                key = BillIndexChecks.CheckBillCode(BillType.DELIVERYAPPLYBILL_VCHTYPE, billcode, billnumberid, dbHelper);
                if (key != ErrorMsgUtil.ErrorMsgKey.NoError && UserConfig.BillCodeAllowRepeat == false)
                {
                    dic["type"] = "error";
                    dic["errmsg"] = string.Format("系统数据库中已经存在与 [ {0} ] 相同编号的单据，不允许保存", billcode);
                    return dic;
                }
                dic["type"] = "ok";
                dic["errmsg"] = "";
                return dic;
            }
        }
        //检查申请人
        private void CheckEType()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // First, the applicant must be among the current user's managed employees from
                // F_GetManDetailEType and must not be "00001".
                string sql = "SELECT 1 FROM F_GetManDetailEType(@etypeid) WHERE TypeID<>'00001' AND TypeID=@typeid";
                dbHelper.AddParameter("@typeid", bill.ApplyEtypeId);
                dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                object tp = dbHelper.ExecuteScalerSQL(sql);
                VchUtils.CheckError(tp == null, "[ {0} ] 不是一个有效的内部职员，或者该职员不在您的管辖范围内！", bill.ApplyEfullname);

                sql = string.Empty;
                tp = null;
                // A non-empty applicant must also be a leaf (SonNum = 0), non-deleted Employee
                // row.
                if (!String.IsNullOrEmpty(bill.ApplyEtypeId))
                {
                    sql = "SELECT TOP 1 TypeID FROM Employee WHERE SonNum = 0 AND Deleted = 0 AND TypeID = @typeid";
                    dbHelper.AddParameter("@typeid", bill.ApplyEtypeId);
                    tp = dbHelper.SelectFirstRow(sql);
                    VchUtils.CheckError(tp == null, "[ {0} ] 不是一个有效的内部职员！", bill.ApplyEfullname);
                }
                // The applicant id "00001" is rejected with the super-user message.
                VchUtils.CheckError(bill.ApplyEtypeId == "00001", "单据申请人不能是超级用户！");
            }
        }       
        /// <summary>
        /// 检查部门
        /// </summary>
        public void CheckDType()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // The department must be among the user's managed departments and must not be
                // "00000". A non-empty id must then also be a leaf, non-deleted Department row.
                string sql = "SELECT TOP 1 1 FROM F_GetManDetailDType(@etypeid) WHERE TypeID<>'00000' AND TypeID=@typeid";
                dbHelper.AddParameter("@typeid", bill.DtypeId);
                dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                IHashObject tp = dbHelper.SelectFirstRow(sql);
                VchUtils.CheckError(tp == null, "[ {0} ] 不是一个有效的部门，或者该部门不在您的管辖范围内！", bill.Dfullname);
                if (null != bill.DtypeId)
                {
                    if (bill.DtypeId != string.Empty)
                    {
                        sql = string.Empty;
                        tp = null;
                        // Parameters are cleared before @typeid is re-added, so the second query
                        // runs with only that parameter.
                        dbHelper.Command.Parameters.Clear();
                        sql = "SELECT TOP 1 TypeID FROM Department WHERE SonNum = 0 AND Deleted = 0 AND TypeID = @typeid";
                        dbHelper.AddParameter("@typeid", bill.DtypeId);
                        tp = dbHelper.SelectFirstRow(sql);
                        VchUtils.CheckError(tp == null, "[ {0} ] 不是一个有效的部门！", bill.Dfullname);
                    }
                }
            }
        }
        /// <summary>
        /// 检查分支机构
        /// </summary>
        public void CheckSType()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Runs only when branch tracking is on (SysData.IfSType) and StypeId is not null.
                // An empty id is then rejected, and a non-empty one must be managed by the user
                // and be a leaf, non-deleted Stype row.
                if (null != bill.StypeId && SysData.IfSType)
                {
                    VchUtils.CheckError(bill.StypeId == string.Empty, "录单时必须填写分支机构信息，请确认后重试！");
                    if (bill.StypeId != string.Empty)
                    {
                        string sql = "SELECT TOP 1 1 FROM F_GetManDetailSType(@etypeid) WHERE TypeID=@typeid";
                        dbHelper.AddParameter("@typeid", bill.StypeId);
                        dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                        IHashObject tp = dbHelper.SelectFirstRow(sql);
                        VchUtils.CheckError(tp == null, "[ {0} ] 不是一个有效的分支机构，或者该分支机构不在您的管辖范围内！", bill.Sfullname);

                        sql = string.Empty;
                        tp = null;
                        dbHelper.Command.Parameters.Clear();
                        sql = "SELECT TOP 1 TypeID FROM Stype WHERE SonNum = 0 AND Deleted = 0 AND TypeID = @typeid"; ;
                        dbHelper.AddParameter("@typeid", bill.StypeId);
                        tp = dbHelper.SelectFirstRow(sql);
                        VchUtils.CheckError(tp == null, "[ {0} ] 不是一个有效的分支机构！", bill.Sfullname);
                    }
                }
            }
        }
        //检查仓库
        public void CheckKType(string inout)
        {
            // inout picks the warehouse: "out" uses KtypeId and Kfullname, "in" uses InKtypeId and
            // InKfullname. Any other value leaves both empty, so nothing is checked.
            string ktypeid = string.Empty;
            string fullname = string.Empty;

            switch (inout)
            {
                case "out":
                    ktypeid = bill.KtypeId;
                    fullname = bill.Kfullname;
                    break;
                case "in":
                    ktypeid = bill.InKtypeId;
                    fullname = bill.InKfullname;
                    break;
            }

            if (!string.IsNullOrEmpty(ktypeid))
            {
                // The id "10000" skips the lookup and is rejected by the final check with the
                // empty-warehouse message.
                if (ktypeid != "10000")
                {
                    using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                    {
                        string sql = string.Empty;
                        // Both queries need a leaf, non-deleted Stock row in the bill's branch.
                        // With postransktypelimit on, the warehouse must also be one the user
                        // manages.
                        if (UserConfig.postransktypelimit == false)
                        {

                            sql = "SELECT TOP 1 TypeID FROM Stock WHERE TypeID=@typeid AND SonNum=0 AND Deleted=0 AND STypeID=@STypeID";

                        }
                        else
                        {
                            sql = "SELECT TOP 1 TypeID FROM Stock WHERE TypeID=@typeid AND SonNum=0 AND Deleted=0 AND STypeID=@STypeID AND TypeID IN (SELECT TypeID FROM F_GetManDetailKType(@etypeid))";
                        }
                        dbHelper.AddParameter("@typeid", ktypeid);
                        dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                        dbHelper.AddParameter("@STypeID", bill.StypeId);
                        IHashObject tp = dbHelper.SelectFirstRow(sql);

                        // Only the message differs here: with branch tracking on, it also mentions
                        // a branch mismatch.
                        if (SysData.IfSType)
                        {
                            VchUtils.CheckError(tp == null, "[ {0} ] 不是一个有效的存货仓库，或者该仓库不在您的管辖范围内，或者仓库的分支机构属性不一致！", fullname);
                        }
                        else
                        {
                            VchUtils.CheckError(tp == null, "[ {0} ] 不是一个有效的存货仓库，或者该仓库不在您的管辖范围内！", fullname);
                        }
                    }
                }
            }
            VchUtils.CheckError(ktypeid == "10000", "仓库不能为空，请确认后重试！");
        }
        //检查单据商品
        private void CheckDetailsPType(DbHelper dbHelper, DeliveryApplyBill detail) 
        {
            // The product must be a leaf, non-deleted PType row other than "00000". The message
            // shows the 1-based row (__rowIndex + 1), the user code and the name.
            string sql = @"SELECT TOP 1 TypeID,UnitRate1,ISNULL(RecPrice,0) AS RecPrice,ISNULL(SerialCount,0) AS SerialCount FROM PType
                WHERE TypeID=@typeid AND SonNum=0 AND Deleted=0 AND TypeID <> '00000'";
            dbHelper.AddParameter("@typeid", detail.PtypeId);
            IHashObject tp = dbHelper.SelectFirstRow(sql);
            VchUtils.CheckError(tp == null, "单据第 [{0}] 行，[{1}]{2}不是一个有效的库存商品，请确认后重试！",
                                detail.__rowIndex + 1, detail.UserCode, detail.FullName);
        }
        /// <summary>
        /// Returns a DeliveryApplyBillHelper on the given DbHelper, created through ObjFty as an
        /// IGoodsBillHelper.
        /// </summary>
        protected override IGoodsBillHelper CreateBillHelper(DbHelper dbHelper)
        {
            return ObjFty.New<IGoodsBillHelper, DeliveryApplyBillHelper>(dbHelper);
        }
        /// <summary>
        /// 326 is the bill type sent to the index and code-seed procedures. It matches the type
        /// used for rights in Initialize and in DeliveryApplyBillHelper.NewBill.
        /// </summary>
        protected override int GetBillType()
        {
            return 326;
        }
    }
}
