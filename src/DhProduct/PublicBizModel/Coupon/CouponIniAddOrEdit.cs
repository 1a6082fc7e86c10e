/*
 * Backs a page for adding or editing coupon codes as opening-balance records. Initialize builds
 * the page context from the request parameters, the coupon type's settings and an opening bill
 * date. The web methods check for duplicate codes, read a code's state, and write codes.
 * CouponCodeRow turns a posted hash into typed values, and while it is built it looks up the
 * warehouse's default cargo and, for some coupons, a summed price. Insert sends every code in a
 * list through one stored procedure as a table parameter, while Update rewrites one row by Id, and
 * each query opens and disposes its own DbHelper.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections;


namespace CarpaServer.Coupon
{
    public class CouponIniAddOrEditService : PageService
    {
        #region [Override Methods]

        /// <summary>
        /// Marks the page as add or modify from the action parameter; any action other than "add",
        /// including a missing one, counts as modify.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Works on a clone so that the blanking and merging below leave PageParams itself
            // unchanged.
            var couponCodeinfo = PageParams.Clone();
            var actionValue = PageParams.GetValue<string>("action", string.Empty);
            if (actionValue == "add")
            {
                Context["isadd"] = true;
                Context["ismodify"] = false;
                // A new code starts with empty in, out and invalid dates rather than whatever the
                // request carried.
                couponCodeinfo["indate"] = "";
                couponCodeinfo["outdate"] = "";
                couponCodeinfo["invaliddate"]="";
            }
            else
            {
                Context["isadd"] = false;
                Context["ismodify"] = true;
            }
            // Merges the coupon type's validity settings and CouponType into the clone; the type's
            // InvalidDate arrives under the key finvaliddate, so it stays apart from the code's
            // own invaliddate key.
            GetCouponTypeInfo(couponCodeinfo.GetValue<int>("couponid")).CopyTo(couponCodeinfo);
            Context["couponcodeinfo"] = couponCodeinfo;

            Context["inidate"] = IniDate();
        }
        #endregion

        #region [private Methods]

        private string IniDate()
        {
            using (var db = AppUtils.CreateDbHelper())
            {
                return AppServerUtils.GetIniBillDate(db);
            }
        }

        private IHashObject GetCouponTypeInfo(int couponId)

        {
            string sql = @"SELECT InvalidType,InvalidStartDateType,InvalidTermType,InvalidTerm,InvalidDate AS finvaliddate,CouponType
                        FROM dbo.Coupon_TypeInfo WHERE CouponId=@CouponId";
            using (var db = AppUtils.CreateDbHelper())
            {
                db.AddParameter("@CouponId", couponId);
                return db.SelectFirstRow(sql);
            }
        }
        #endregion

        #region [Web Methods]

        /// <summary>
        /// Returns the codes in a comma-separated list that already exist in Coupon_CodeInfo; the
        /// left join plus IS NOT NULL keeps only matched codes. For "A1,B2" where A1 is stored as
        /// row 5, id 0 returns A1, while id 5 returns nothing because that row is excluded.
        /// </summary>
        [WebMethod, NeedSyncProxy]
        public IHashObjectList IsExistsCouponCodes(string couponCodes, int id)
        {
            string sql = @"
                            SELECT a.a AS couponcode
                            FROM dbo.f_split(@couponCodes,',') a
                            LEFT JOIN dbo.Coupon_CodeInfo cci ON a.a=cci.CouponCode
                            WHERE cci.CouponCode IS NOT NULL ";
            using (var db = AppUtils.CreateDbHelper())
            {
                // Zero means the code is new, so no row is excluded.
                if (id != 0)
                {
                    db.AddParameter("@id", id);
                    sql += " AND cci.Id<>@id ";
                }
                db.AddParameter("@couponCodes", couponCodes);
                return db.Select(sql);
            }
            
        }

        /// <summary>
        /// Rewrites one Coupon_CodeInfo row matched by Id; iniKtypeId and iniCargoId take the same
        /// values as KtypeId and CargoId. A database error inside the try returns false instead of
        /// throwing.
        /// </summary>
        [WebMethod, NeedSyncProxy]
        public bool Update(IHashObject couponCodeInfo)
        {
            string sql = @"
                        UPDATE dbo.Coupon_CodeInfo
                        SET CouponCode  = @CouponCode,
                             CouponId   = @CouponId,
                             State      = @State,
                             IsIni      = @IsIni,
                             KtypeId    = @KtypeId,
                             CargoId    = @CargoId,
                             IniState   = @IniState,
                             InvalidDate= @InvalidDate,
                             --IsYear     = @IsYear,
                             InDate     = @InDate,
                             OutDate    = @OutDate,
                             OutPrice   = @OutPrice,
                             iniKtypeId    = @KtypeId,
                             iniCargoId    = @CargoId
                        WHERE Id=@Id";
            // Built before the try, so errors from its own lookups still throw; CargoId and
            // OutPrice come from the database rather than from the posted hash.
            var codeInfo = new CouponCodeRow(couponCodeInfo);
            using(var db=AppUtils.CreateDbHelper())
            {
                try
                {

                    db.AddParameter("@CouponCode", codeInfo.CouponCode);
                    db.AddParameter("@CouponId", codeInfo.CouponId);
                    db.AddParameter("@State", codeInfo.State);
                    db.AddParameter("@IsIni", codeInfo.IsIni);
                    db.AddParameter("@KtypeId", codeInfo.KtypeId);
                    db.AddParameter("@CargoId", codeInfo.CargoId);
                    db.AddParameter("@IniState", codeInfo.IniState);
                    db.AddParameter("@InvalidDate", codeInfo.InvalidDate);
                    db.AddParameter("@InDate", codeInfo.InDate);
                    db.AddParameter("@OutDate", codeInfo.OutDate);
                    db.AddParameter("@Id", codeInfo.Id);
                    db.AddParameter("@OutPrice", codeInfo.OutPrice);
                    // The affected-row count is not checked, so a call reaches true whether or not
                    // a row matched Id.
                    int result = db.ExecuteNonQuerySQL(sql);
                    return true;

                }
                catch
                {
                    return false;
                }
               
            }
            
        }

        [WebMethod,NeedSyncProxy]
        public bool Insert(IHashObject couponCodeInfo)
        {
             #region  创建dataTable
            var dtTemp = new DataTable();
            dtTemp.Columns.Add("CouponCode");
            dtTemp.Columns.Add("CouponId");
            dtTemp.Columns.Add("State");
            dtTemp.Columns.Add("IsIni");
            dtTemp.Columns.Add("KtypeId");
            dtTemp.Columns.Add("CargoId");
            dtTemp.Columns.Add("IniState");
            dtTemp.Columns.Add("InvalidDate");
            dtTemp.Columns.Add("IsYear");
            dtTemp.Columns.Add("InDate");
            dtTemp.Columns.Add("OutDate");
            dtTemp.Columns.Add("OutPrice");
           #endregion
            // Built once, so the default-cargo and price lookups run once for the whole batch; its
            // CouponCode and Id are not used here.
            var couponCodeInfoRow = new CouponCodeRow(couponCodeInfo);
            // couponcodes must hold a list of strings; this loop runs before the try, so a missing
            // list or a non-string item throws instead of returning false.
            var couponCodes = couponCodeInfo["couponcodes"] as IList;
            foreach(string couponcode in couponCodes)
            {
                DataRow dr = dtTemp.NewRow();
                dr["CouponCode"] = couponcode;
                dr["CouponId"] = couponCodeInfoRow.CouponId;
                dr["State"] = couponCodeInfoRow.State;
                dr["IsIni"] = couponCodeInfoRow.IsIni;
                dr["KtypeId"] = couponCodeInfoRow.KtypeId;
                dr["CargoId"] = couponCodeInfoRow.CargoId;
                dr["IniState"] = couponCodeInfoRow.IniState;
                dr["InvalidDate"] = couponCodeInfoRow.InvalidDate;
                dr["IsYear"] = couponCodeInfoRow.IsYear;
                dr["InDate"] = couponCodeInfoRow.InDate;
                dr["OutDate"] = couponCodeInfoRow.OutDate;
                dr["OutPrice"] = couponCodeInfoRow.OutPrice;
                dtTemp.Rows.Add(dr);
            }
            // Disposed in the finally block rather than by using; any error from the procedure
            // returns false.
            var db = AppUtils.CreateDbHelper();
          
            try
            {
                db.AddParameter("@couponCodeList", dtTemp);
                db.ExecuteReturnValueProcedure("Gp_InsertCouponCodeInfo");
                return true;
            }
            catch
            {
                return false;
            }
            finally {

                if (db != null)
                    db.Dispose();
            }
        }
             /// <summary>
        /// 判断是否开启成功初始化
        /// </summary>
        /// <param name="stypeid"></param>
        /// <returns></returns>
        [WebMethod,NeedSyncProxy]
        public bool GetIniSflag(string stypeid)
        {
            return CarpaServer.Service.ServiceUtils.GetIniSflag(stypeid);
        }

        /// <summary>
        /// Returns the State and IniState columns of the code row with this Id.
        /// </summary>
        [WebMethod, NeedSyncProxy]
        public IHashObject GetCodeState(int id)
        {
            string sql = @"SELECT State,IniState FROM dbo.Coupon_CodeInfo WHERE Id=@Id";
            using (var db = AppUtils.CreateDbHelper())
            {
                db.AddParameter("@Id", id);
                return db.SelectFirstRow(sql);
            }
        }
        #endregion
    }

    /// <summary>
    /// Typed snapshot of one posted coupon code, with IsIni fixed at 1 and IsYear fixed at 0;
    /// constructing it makes up to two database queries.
    /// </summary>
    public class CouponCodeRow
    {
        public string CouponCode { get;set;}
        public int CouponId { get; set; }

        public int State { get; set; }

        public int IsIni { get; set; }

        public string KtypeId { get; set; }

        public int CargoId { get; set; }
        public int IniState { get; set; }

        public string InvalidDate { get; set; }

        public int IsYear { get; set; }

        public string InDate { get; set; }

        public string OutDate { get; set; }

        public int Id { get;set;}
        public decimal OutPrice { get; set; }

        public CouponCodeRow(IHashObject couponCodeInfo)
        {
            CouponCode = couponCodeInfo.GetValue<string>("couponcode", "");
            CouponId = couponCodeInfo.GetValue<int>("couponid", 0);
            State = couponCodeInfo.GetValue<int>("state", 0);
            IsIni = 1;
            KtypeId = couponCodeInfo.GetValue<string>("ktypeid", "");
            // CargoId comes from the warehouse's default cargo; with no default row it falls back
            // to 0.
            var defaultcragoid = GetDefaultCargoId(KtypeId);
            if (defaultcragoid!= null && defaultcragoid.Count > 0)
            {
                CargoId = defaultcragoid.GetValue<int>("cargoid");
            }
            else
            {
                CargoId = 0;
            }
            // IniState copies the posted state, so the opening state and the current state start
            // out equal.
            IniState = couponCodeInfo.GetValue<int>("state", 0);
            InvalidDate = couponCodeInfo.GetValue<string>("invaliddate", "");
            IsYear = 0;
            InDate = couponCodeInfo.GetValue<string>("indate", "");
            OutDate = couponCodeInfo.GetValue<string>("outdate", "");
            Id = couponCodeInfo.GetValue<int>("id", 0);
            // Only coupon type 3 in state 2 gets a price: the sum of Total over the coupon's
            // Coupon_ApplyPtype rows, so two rows of 30 and 20 give 50. Every other case stores 0.
            if (couponCodeInfo.GetValue<int>("coupontype") == 3 && State == 2)
            {
                var toalResult = GetCouponTotal(CouponId);
                if (toalResult!=null&&toalResult.Count > 0)
                {
                    OutPrice = toalResult.GetValue<decimal>("price");
                }
                else
                {
                    OutPrice = 0;
                }
            }
            else {
                OutPrice = 0;
            }
        }

        public IHashObject GetCouponTotal(int couponid)
        {
            string sql = @"SELECT SUM(Total) AS price FROM dbo.Coupon_ApplyPtype WHERE CouponId=@couponid";
            using (var db = AppUtils.CreateDbHelper())
            {
                db.AddParameter("@couponid", couponid);
                return db.SelectFirstRow(sql);
            }
         
        }
        /// <summary>
        /// Picks one cargo id flagged IsDefault for the warehouse; TOP 1 without ORDER BY leaves
        /// the choice to the database if several rows are flagged.
        /// </summary>
        public IHashObject GetDefaultCargoId(string ktypeid)
        {
            string sql = @"SELECT TOP 1 cargoid FROM dbo.CargoType WHERE KtypeID=@KtypeID AND IsDefault=1";
            using (var db = AppUtils.CreateDbHelper())
            {
                db.AddParameter("@KtypeID", ktypeid);
                return db.SelectFirstRow(sql);
            }

        }

    }
}
