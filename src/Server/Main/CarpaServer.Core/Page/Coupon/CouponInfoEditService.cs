/*
 * Backs the coupon type edit page. Initialize fills a field map and three lists into the page
 * Context, chosen by the ntype parameter. saveData sends the edited fields, plus a product table
 * and a store table, to the Gp_DealCouponInfo procedure. Loading reads Coupon_TypeInfo and the
 * coupon_ApplyPtype and coupon_ApplyStype link tables by couponid and maps the stored columns to
 * the page's short field keys; saving maps those keys back to procedure parameters. The other web
 * methods answer lookups from the page: checking chosen rows, fetching one row, the user's sale
 * minimum and the discount digits.
 */
using System;
using System.Collections;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Coupon
{
    public class CouponInfoEditService : PageService
    {
        /// <summary>
        /// 服务端初始化
        /// </summary>
        public override void Initialize()
        {
            // The base setup runs first, so PageParams, UserInfo and Context are ready before any
            // branch below reads them.
            base.Initialize();
            // pds holds the form values under the page's short keys and is always published as
            // Context["pds"]. For an ntype other than new, modify or copynew it stays empty, and
            // the SPtype, ExPtype, Stype and isreadonly entries are not set at all.
            IHashObject pds = new HashObject();

            // A new coupon gets a number generated from the usercode page parameter and fixed
            // defaults, all stored as strings.
            if (PageParams.GetValue<string>("ntype", "") == "new")
            {      
                // 单据编号
                pds["usercode"] = CarpaServer.BaseUtils.AutoNumber(PageParams.GetValue<string>("usercode"));
                // 单据名称
                pds["fullname"] = "";
                // 适用商品范围(单品)
                pds["styperad1"] = "1";
                // 适用商品范围(多品)
                pds["styperad2"] = "0";
                // 排除商品范围(单品)
                pds["ptyperad1"] = "1";
                // 排除商品范围(多品)
                pds["ptyperad0"] = "0";
                // 券类型
                pds["cid"] = "1";
                // 券类型
                pds["qlx"] = "1";
                pds["mz"] = "1";
                pds["mzje"] =  "0";
                // 生效方式,默认下单时
                pds["sxfs"] =  "1";
                // 最小金额
                pds["mlhje"] = "0";
                // 生效方式下拉列表,默认金额
                pds["sxfsDrop"] = "1";
               // 折扣
                pds["discount"] = "0";
                // 失效日期
                pds["sxsj"] = "";
                // 失效开始日期
                pds["sxks"] = "1";
                // 失效开始日期
                pds["sxksdate"] = "";
                // 失效期限
                pds["sxqx"] = "0";
                // 失效期限单选计算方式
                pds["sxqxrad1"] = "0";
                // The three sxqxrad flags start as the string "0" here, whereas getCouponInfo sets
                // them to booleans computed from invalidtermtype.
                pds["sxqxrad2"] = "0";
                pds["sxqxrad3"] = "0";
                // 是否可与促销活动同享
                pds["cxcl"] = "0";
                // 是否可与会员积分同享
                pds["hyjf"] = "0";
                // 备注
                pds["comment"] = "";
                // sxfsdrop is a separate key from sxfsDrop above, because HashObject keys are
                // compared as written; getCouponInfo fills sxfsdrop from the moneytype column.
                pds["sxfsdrop"] = "1";
                pds["sxfsdrop"] = "1";
                // A new coupon records the current user as operator; a loaded coupon takes
                // operatorid from the stored maker column instead.
                pds["operatorid"] = UserInfo.UserID;
                // The product, exchange-product and store lists start as null for a new coupon;
                // the modify and copynew branch fills them with DataTables.
                Context["SPtype"] = null;
                Context["ExPtype"] = null;
                Context["Stype"] = null;
                // A new coupon is always editable, while modify and copynew take isreadonly from
                // the page parameters.
                Context["isreadonly"] = "0";
            }
            else if (PageParams.GetValue<string>("ntype", "") == "modify" || PageParams.GetValue<string>("ntype", "") == "copynew")
            {
                // Both modify and copynew load the stored coupon and its three lists by couponid,
                // which defaults to "0" when absent. If no coupon row matches, pds stays empty and
                // the lists come back as empty tables.
                pds = getCouponInfo(PageParams.GetValue<string>("couponid", "0"));
                Context["SPtype"] = getCouponInfo_SPtype(PageParams.GetValue<string>("couponid", "0"));
                Context["ExPtype"] =getCouponInfo_ExPtype(PageParams.GetValue<string>("couponid", "0"));
                Context["Stype"] = getCouponInfo_Stype(PageParams.GetValue<string>("couponid", "0"));
                Context["isreadonly"] =  PageParams.GetValue<string>("isreadonly","0");
                if (PageParams.GetValue<string>("ntype", "") == "copynew")
                {
                    // A copy keeps every loaded value but takes a freshly generated number and a
                    // cleared delete flag, so it does not carry the source's number or deleted
                    // state.
                    pds["usercode"] = CarpaServer.BaseUtils.AutoNumber(PageParams.GetValue<string>("usercode"));
                    // 是否删除
                    pds["isdelete"] = 0;
                }
            }
            Context["pds"] = pds;
        }

        /// <summary>
        /// Returns the products linked to the coupon with IsExchangePtype = 0, joined to Ptype for
        /// code, name, standard, type and sonnum. Link rows whose PtypeId is '00000' are left out
        /// here and are only counted by getCouponInfo.
        /// </summary>
        private DataTable getCouponInfo_SPtype(string couponId)
        {
            var dt = new DataTable();
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                // Each query binds its parameters on its own helper, which the using block
                // disposes once the table is read.
                dbHelper.AddParameter("@couponid", couponId);
                dt = dbHelper.ExecuteSQL(@"Select p.usercode,
                                                      p.fullname,
                                                      p.standard,
                                                      p.type,
                                                      p.typeId as pid,
                                                      sp.PtypeId as typeid,
                                                      p.sonnum
                                               From   Ptype p      
                                               INNER JOIN coupon_ApplyPtype sp ON p.typeid=sp.ptypeid AND PtypeId<>'00000' WHERE sp.couponid=@couponid and sp.IsExchangePtype=0");
            }
            return dt;
        }

        /// <summary>
        /// Uses the same join as getCouponInfo_SPtype but for IsExchangePtype = 1. It also returns
        /// the link's qty, price and total and the product's IfSerial and deleted columns. Those
        /// qty, price and total columns are the ones AddNewPtypeRow writes back when saving.
        /// </summary>
        private DataTable getCouponInfo_ExPtype(string couponId)
        {
            var dt = new DataTable();
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@couponid", couponId);
                dt = dbHelper.ExecuteSQL(@"Select p.usercode,
                                                      p.fullname,
                                                      p.standard,
                                                      p.type,
                                                      sp.qty,
                                                      sp.price,
                                                      sp.total,
                                                      p.typeId as pid,
                                                      sp.PtypeId as typeid,
                                                      p.IfSerial,
                                                      p.deleted,
                                                      p.sonnum
                                               From   Ptype p      
                                               INNER JOIN coupon_ApplyPtype sp ON p.typeid=sp.ptypeid AND PtypeId<>'00000' WHERE sp.couponid=@couponid and sp.IsExchangePtype=1");
            }
            return dt;
        }
        /// <summary>
        /// Returns the stores linked through coupon_ApplyStype, joined to Stype for code, name and
        /// comment. Like the product queries, it skips link rows whose StypeId is '00000'.
        /// </summary>
        private DataTable getCouponInfo_Stype(string couponId)
        {
            var dt = new DataTable();
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@couponid", couponId);
                dt = dbHelper.ExecuteSQL(@"
                                               Select p.usercode,
                                                      p.fullname,
                                                      p.comment,
                                                      p.typeid as pid,
                                                      s.stypeid as typeid,
                                                      p.sonnum
                                               From   Stype p      
                                               INNER JOIN coupon_ApplyStype s ON p.typeid=s.stypeid AND StypeId<>'00000' WHERE s.couponid=@couponid");
            }
            return dt;
        }

        /// <summary>
        /// Reads the single Coupon_TypeInfo row by id and converts it to the page's field keys. The
        /// two subqueries count the link rows whose id is '00000', for stores and for products. A
        /// missing row gives an empty map.
        /// </summary>
        private IHashObject getCouponInfo(string couponId)
        {
            IHashObject pds = new HashObject();
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@couponid", couponId);
                var dr = dbHelper.ExecuteFirstRowSQL(@"  SELECT  c.couponid,
                                                                usercode,
                                                                fullname,
                                                                coupontype,
                                                                discount,
                                                                couponvalue,
                                                                cid,   
                                                                maker,                                                             
                                                                createdate,
                                                                invalidtype,
                                                                invaliddate,
                                                                invalidstartdatetype,
                                                                invalidstartdate,
                                                                invalidtermtype,
                                                                invalidterm,
                                                                moneytype,
                                                                minmoney,
                                                                ispromotion,
                                                                isvippoint,
                                                                comment,
                                                                isdelete,
                                                                (SELECT COUNT(1) FROM Coupon_ApplyStype S WHERE S.CouponId = c.CouponId AND S.StypeId = '00000') AS sNumOfAll,
                                                                (SELECT COUNT(1) FROM Coupon_ApplyPtype P WHERE P.CouponId = c.CouponId AND P.PtypeId = '00000') AS pNumOfAll
                                                        FROM    Coupon_TypeInfo c
                                                        WHERE   c.CouponId = @couponid");
                // Each radio pair is set as opposites from one count. For example, sNumOfAll = 1
                // gives styperad1 "1" and styperad2 "0", while 0 gives the reverse. ptyperad1 and
                // ptyperad2 follow pNumOfAll the same way. Convert.ToInt32 always gets numeric
                // text here, because COUNT returns a number even when no rows match.
                if (dr != null)
                {
                    // 单据编号
                    pds["usercode"] = dr["usercode"];
                    // 单据名称
                    pds["fullname"] = dr["fullname"];
                    // 适用商品范围(单品)
                    pds["styperad1"] = Convert.ToInt32(dr["sNumOfAll"].ToString()) >= 1 ? "1":"0";
                    // 适用商品范围(多品)
                    pds["styperad2"] =  Convert.ToInt32(dr["sNumOfAll"].ToString()) >= 1 ? "0":"1";
                    // 排除商品范围(单品)
                    pds["ptyperad1"] = Convert.ToInt32(dr["pNumOfAll"].ToString()) >= 1 ? "1":"0";
                    // 排除商品范围(多品)
                    pds["ptyperad2"] = Convert.ToInt32(dr["pNumOfAll"].ToString()) >= 1 ? "0":"1";

                    // 券类型编号
                    pds["cid"] = "1";
                    // cid is fixed to "1" whatever is stored; the stored cid column goes into mz
                    // instead, and maker becomes operatorid.
                    pds["operatorid"] = dr["maker"];
                    // 券类型
                    pds["qlx"] = dr["coupontype"];
                    // 面额
                    pds["mz"] =  dr["cid"];
                    // 额度
                    pds["mzje"] = dr["couponvalue"];
                    // 生效方式
                    pds["sxfs"] = dr["invalidtype"];
                    // 生效方式下拉列表
                    pds["sxfsDrop"] = "1";
                    // 最小金额
                    pds["mlhje"] = dr["minmoney"];
                    // 折扣
                    pds["discount"] = dr["discount"];
                    // 失效日期
                    pds["sxsj"] = dr["invaliddate"];
                    // 失效开始日期
                    pds["sxks"] = dr["invalidstartdatetype"];
                    // 失效开始日期
                    pds["sxksdate"] = dr["invalidstartdate"];
                    // 失效期限
                    pds["sxqx"] = dr["invalidterm"];
                    // 失效期限单选计算方式
                    pds["sxqxrad1"] = dr["invalidtermtype"].ToString() == "1";
                    // At most one of the three term flags is true. A stored invalidtermtype of 2
                    // gives sxqxrad1 false, sxqxrad2 true and sxqxrad3 false; a value outside 1 to
                    // 3 leaves all three false.
                    pds["sxqxrad2"] = dr["invalidtermtype"].ToString() == "2";
                    pds["sxqxrad3"] = dr["invalidtermtype"].ToString() == "3";
                    // 是否可与促销活动同享
                    pds["cxcl"] = dr["ispromotion"];
                    // 是否可与会员积分同享
                    pds["hyjf"] = dr["isvippoint"];
                    // 备注
                    pds["comment"] = dr["comment"];
                    // 是否删除
                    pds["isdelete"] = dr["isdelete"];
                    // 是否先货后款
                    pds["sxfsdrop"] = dr["moneytype"];
                }
            }
            return pds;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="data">数据</param>
        [WebMethod]
        public void saveData(Carpa.Web.Script.IHashObject data)
        {
            // dic carries the product and store lists from the page; the cast throws
            // InvalidCastException if data["dic"] is another type.
            HashObject dic=(HashObject)data["dic"];
            var dt = new DataTable();
            dt = CreatPtypeTable();
            // The exchange list takes precedence. When isexchange is "1", only ExchangePtype is
            // copied; otherwise SuitablPtype is copied only when ptypeids is "1". In every other
            // case an empty four-column table is still passed as @ptypetable. Calling ToString on
            // these entries requires the keys to be present and non-null.
            if (data["isexchange"].ToString()=="1")
                AddNewPtypeRow(dt, (IList)dic["ExchangePtype"]);
            else if (data["ptypeids"].ToString()=="1")
                AddNewPtypeRow(dt, (IList)dic["SuitablPtype"]);


            var dtstype = new DataTable();
            dtstype = CreateStypeTabel();
            // The store table is filled only when stypeids is "1"; otherwise the procedure
            // receives an empty one-column table.
            if (data["stypeids"].ToString()=="1")
                AddNewRow(dtstype, (IList)dic["Stype"]);

            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                // The operator is always the current user, never a value sent by the page.
                dbHelper.AddParameter("@operatorid", UserInfo.UserID);
                dbHelper.AddParameter("@ntype", data["ntype"]);
                dbHelper.AddParameter("@couponid", data["couponid"]);
                dbHelper.AddParameter("@usercode", data["usercode"]);
                dbHelper.AddParameter("@fullname", data["fullname"]);
                dbHelper.AddParameter("@coupontype", data["qlx"]);
                dbHelper.AddParameter("@mz", data["mzje"]);
                dbHelper.AddParameter("@invalidtype", data["sxfs"]);
                dbHelper.AddParameter("@mlhje", data["mlhje"]);
                // Blank expiry and start dates are replaced by a fixed date literal, so the
                // procedure always receives a date string; a blank sxqx is sent as "0".
                dbHelper.AddParameter("@sxsj", string.IsNullOrEmpty(data.GetValue<string>("sxsj", "")) ? "2999-12-31" : data.GetValue<string>("sxsj", ""));
                dbHelper.AddParameter("@invalidstartdatetype", data["sxks"]);
                dbHelper.AddParameter("@sxksdate", string.IsNullOrEmpty(data.GetValue<string>("sxksdate", "")) ? "2999-12-31" : data.GetValue<string>("sxksdate", ""));
                dbHelper.AddParameter("@sxqx", string.IsNullOrEmpty(data.GetValue<string>("sxqx", "")) ? "0" : data.GetValue<string>("sxqx", "0"));
                dbHelper.AddParameter("@sxqxtype", data["sxqxtype"]);
                // cxcl and hyjf must hold values that Convert.ToBoolean accepts, such as true or
                // "True"; they are sent as "1" or "0".
                dbHelper.AddParameter("@cyzx", Convert.ToBoolean(data["cxcl"]) ? "1" : "0");
                dbHelper.AddParameter("@hyjf", Convert.ToBoolean(data["hyjf"]) ? "1" : "0");
                dbHelper.AddParameter("comment", data["comment"]);
                dbHelper.AddParameter("@discount", data["discount"]);
                dbHelper.AddParameter("@moneytype", data["moneytype"]);

                // The flags that decided which lists were copied are sent as well, because an
                // empty table is passed both when a flag was off and when the page list was empty.
                dbHelper.AddParameter("@isexchange", data["isexchange"]);
                dbHelper.AddParameter("@ptypetable", dt);
                dbHelper.AddParameter("@stypetable", dtstype);
                dbHelper.AddParameter("@ptypeids", data["ptypeids"]);
                dbHelper.AddParameter("@stypeids", data["stypeids"]);

                int bizResult = dbHelper.ExecuteNonQueryProcedure("Gp_DealCouponInfo");
            }
        }
        /// <summary>
        /// The column order typeid, qty, price, total matters, because AddNewPtypeRow addresses the
        /// columns by index 0 to 3. All columns are strings, so the quantities and amounts reach
        /// the procedure as text.
        /// </summary>
        private DataTable CreatPtypeTable()
        {
            return new DataTable
            {
                Columns =
                      {
                          {"typeid", typeof (String)},
                          {"qty", typeof (String)},
                          {"price", typeof (String)},
                          {"total", typeof (String)},
                      }
            };
        }
        /// <summary>
        /// Builds the one-column table of store ids that AddNewRow fills from dic["Stype"].
        /// </summary>
        private DataTable CreateStypeTabel()
        {
            return new DataTable
            {
                Columns =
                      {
                          {"typeid", typeof (String)},
                      }
            };
        }

        //检测数据
        [WebMethod(), NeedSyncProxy()]
        public HashObject GetCheckData(IList data, string tablename, string typeid, string excludeTypeId)
        {
            // Reduces the page's rows to a single typeid column and passes that table, with the
            // table name and id strings, to GP_CouponInfo_Check. The reply holds the returned rows
            // under "data" and the procedure's return value under "returnvalue".
            DataTable dtCoupinInfoTbl = CreateCouponTable();
            AddNewRow(dtCoupinInfoTbl, data);
            DataTable result = new DataTable();

            HashObject jsonChildren = new HashObject();
            int bizResult = 0;
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@UserID", UserInfo.UserID);
                dbHelper.AddParameter("@TableName", tablename);
                dbHelper.AddParameter("@TypeIDs", typeid);
                dbHelper.AddParameter("@excludeTypeId",excludeTypeId);
                dbHelper.AddParameter("@CouponInfoTable", dtCoupinInfoTbl);
                result = dbHelper.ExecuteProcedureAndReturnValue("GP_CouponInfo_Check", out bizResult);
                jsonChildren["data"] = result;
                jsonChildren["returnvalue"] = bizResult;
            }
            return jsonChildren;
        }


        /// <summary>
        /// Runs Gp_GetCouponInfo with the filter and table name for the current user and returns
        /// only the first row, or an empty map when nothing matches.
        /// </summary>
        [NeedSyncProxy(), WebMethod()]
        public HashObject GetRowData(string filter, string tablename)
        {
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@filter", filter);
                dbHelper.AddParameter("@tablename", tablename);
                dbHelper.AddParameter("@OperatorId", UserInfo.UserID);
                IHashObjectList dt = dbHelper.ProcedureSelect("Gp_GetCouponInfo");
                return dt.Count > 0 ? (HashObject)dt[0] : new HashObject();
            }
        }


        /// <summary>
        /// Uses the same one-column layout as CreateStypeTabel; GetCheckData fills it from the page
        /// rows.
        /// </summary>
        private static DataTable CreateCouponTable()
        {
            return new DataTable { Columns = {{"typeid", typeof(String)}}};
        }
        /// <summary>
        /// Copies each item into a new row, using the table's column names as item keys, so the
        /// item keys must be typeid, qty, price and total. A missing typeid gets a fixed
        /// placeholder string and missing numbers get "0". Every element must be an IHashObject, or
        /// the cast throws.
        /// </summary>
        private static void AddNewPtypeRow(DataTable dt, IList obj)
        {
            foreach (var o in obj)
            {
                var item = (IHashObject)o;
                var row = dt.NewRow();
                row[dt.Columns[0].ToString()] = item.GetValue<string>(dt.Columns[0].ToString(), "xxxxx");
                row[dt.Columns[1].ToString()] = item.GetValue<string>(dt.Columns[1].ToString(), "0");
                row[dt.Columns[2].ToString()] = item.GetValue<string>(dt.Columns[2].ToString(), "0");
                row[dt.Columns[3].ToString()] = item.GetValue<string>(dt.Columns[3].ToString(), "0");
                dt.Rows.Add(row);
            }
        }

        /// <summary>
        /// Reads only the first column's key from each item, with the same placeholder when typeid
        /// is missing; an empty list leaves the table empty.
        /// </summary>
        private static void AddNewRow(DataTable dt, IList obj)
        {
            foreach (var o in obj)
            {
                var item = (IHashObject)o;
                var row = dt.NewRow();
                row[dt.Columns[0].ToString()] = item.GetValue<string>(dt.Columns[0].ToString(), "xxxxx");
                dt.Rows.Add(row);
            }
        }

        /// <summary>
        /// Looks up SaleMinvalue in the employee row whose typeId equals the current user id and
        /// returns it as a decimal. When no row matches, it returns 0.
        /// </summary>
        [WebMethod(),NeedSyncProxy()]
        public decimal GetSaleMinValue()
        {
            DataTable dt = new DataTable();

            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                string sql = "SELECT SaleMinvalue FROM dbo.employee WHERE typeId = @typeid";
                dbHelper.AddParameter("@typeid", UserInfo.UserID);
                dt = dbHelper.ExecuteSQL(sql);
            }
            if (dt.Rows.Count > 0)
            {
                 return Convert.ToDecimal(dt.Rows[0][0]);
            }
            return 0;
        }
        /// <summary>
        /// Reads the decimal digits configured for the discount item. Any result below 1 is
        /// replaced by 4, so 0 returns 4 while 2 returns 2.
        /// </summary>
        [WebMethod(), NeedSyncProxy()]
        public int GetDiscountConfiguration()
        {
            int DecimalDigit = 0;
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                string sql = "SELECT TOP 1 DecimalDigit FROM dbo.DigitConfiguration WHERE ItemName = 'discount'";
                DecimalDigit = dbHelper.ExecuteIntSQL(sql);
            }
            if(DecimalDigit<1){
                DecimalDigit = 4;
            }
            return DecimalDigit;
        }
    }
}
