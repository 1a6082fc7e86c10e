/*
 * Builds the lookup configurations for tree-shaped base data (goods, business units, staff,
 * warehouses, departments, accounting items, assets, repair data and more) on top of the XiWa
 * script framework. It also supplies the providers that feed changed rows into the framework's
 * cache. Each config sets its key and display fields, its layer settings and its ordered columns,
 * then returns one of three providers from GetCacheDataProvider. XWBaseInfoCacheData calls a
 * stored procedure with a type name. XWBaseAtypeInfoCacheData queries Ac_Items with a fixed filter
 * and a synthetic row, and XWBaseTypeInfoCacheData builds SQL scoped to the user's permissions for
 * each accounting category. XWColumnPermitProvider turns a group name into a list of hidden
 * fields, and NumberTypeConfigStoreProvider keeps digit and format settings per type name; each
 * database access opens its own DbHelper and many read the current user from UserInfo.UserID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer
{
    /// <summary>
    /// 项目自定义基本信息配置扩展
    /// </summary>
    public class XwBaseInfoConfigHelper
    {
        /// <summary>
        /// 用户数据权限
        /// </summary>
        public class XWColumnPermitProvider : IXWColumnPermitProvider
        {
            /// <summary>
            /// Resolves the fields the current user may not see for a lookup group. The framework's
            /// group name is turned into the key that XwBaseInfoConfigUtils.GetUserDisallowFields
            /// expects, and that comma-separated result is split into field names. Several groups
            /// share one key: jtype, gbtype and gtype all read the btype setting, and ktype, ktype1
            /// and ktype2 all read stock. The names tested are distinct, so at most one branch
            /// assigns disallow.
            /// </summary>
            public string[] GetDisallowFields(string groupName)
            {
                // Starting from string.Empty means a group name with no branch, or a null group
                // name, still reaches Split. Split then returns a one-element array holding an
                // empty string rather than an empty array.
                string disallow = string.Empty;
                // The goods group uses the key ptype_qp rather than its own group name. This is
                // the same string PtypeBaseInfoConfig hands to its cache provider.
                if (groupName == "ptype") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("ptype_qp");
                if (groupName == "allsettlement") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("allsettlement");
                if (groupName == "btype") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("btype");
                // The customer, supplier and related groups reuse the btype permission key, so
                // changing what is hidden for business units changes what these groups hide as
                // well. Example: groupName "gtype" reads GetUserDisallowFields("btype").
                if (groupName == "jtype") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("btype");
                if (groupName == "gbtype") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("btype");
                if (groupName == "gtype") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("btype");
                // Staff, warehouse and department groups map to the keys employee, stock and
                // department. Their configs pass the same strings to XWBaseInfoCacheData as type
                // names.
                if (groupName == "etype") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("employee");
                if (groupName == "ktype") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("stock");
                // The outbound and inbound warehouse groups share the plain warehouse key stock.
                // This matches KtypeBaseInfoConfig1 and KtypeBaseInfoConfig2, which also cache
                // from stock.
                if (groupName == "ktype1") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("stock");
                if (groupName == "ktype2") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("stock");
                if (groupName == "dtype") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("department");
                // The branch, area, repair vehicle and repair item groups pass their own group
                // name through unchanged as the permission key.
                if (groupName == "stype") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("stype");
                if (groupName == "areatype") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("areatype");
                if (groupName == "wcitype") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("wcitype");
                if (groupName == "witype") disallow = XwBaseInfoConfigUtils.GetUserDisallowFields("witype");


                // Splits on commas without trimming or dropping empty entries. "usercode,name"
                // gives ["usercode","name"], "a,,b" keeps an empty middle entry, and "a, b" keeps
                // the leading space in " b".
                return disallow.Split(',');
            }
        }

        /// <summary>
        /// 商品基本信息配置的表结构
        /// </summary>
        public class PtypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// Builds the goods lookup configuration in three phases. It first reads the price-name
            /// rows, then resolves user-specific captions for a set of goods field codes through
            /// GetCustomName, and then registers the key settings and columns. Column order follows
            /// the order of the AddDisplayField calls. The fixed columns come first, then the
            /// transport and brand columns when enabled, then the two tax columns, and last one
            /// price column per PriceNameSet row. Each construction runs two queries on two
            /// connections.
            /// </summary>
            public PtypeBaseInfoConfig()
            {
                // This DbHelper serves only the PriceNameSet query. GetCustomName opens a second
                // one of its own while this one is still inside its using block, and each is
                // disposed when its own block ends.
                using (DbHelper db = AppUtils.CreateDbHelper())
                {
                    // Every row read here becomes a Float price column at the end of the column
                    // list, so adding a row to PriceNameSet adds a column without any code change.
                    string sql = @"select * from PriceNameSet";
                    IHashObjectList ihol = db.Select(sql);

                    // The rows come back either for the current user or for the shared defaults,
                    // never both, as decided by the IF/ELSE in GetCustomName's SQL.
                    IHashObjectList PtypeFields = GetCustomName();

                    // These are the field codes whose captions may come from customname.
                    // List.Contains uses ordinal string equality, so the usercode stored in
                    // customname must match these spellings exactly, including case. For example,
                    // "usercode" in lower case would not match "UserCode".
                    List<string> oldPortFields = new List<string>() { "UserCode", "FullName", "Name", "PyCode", "Standard", "EntryCode", "Type", "Area", "Weight", "volume", "PtypeCategoryID", "BtypeID", "customitemname" };
                    // Each caption defaults to an empty string. A field code with no matching
                    // customname row still gets its column, only with an empty caption.
                    string newUserCode = string.Empty;
                    string newFullName = string.Empty;
                    string newName = string.Empty;
                    string newPyCode = string.Empty;
                    string newStandard = string.Empty;
                    string newEntryCode = string.Empty;
                    string newType = string.Empty;
                    string newArea = string.Empty;
                    string newWeight = string.Empty;
                    string newvolume = string.Empty;
                    string newPtypeCategoryID = string.Empty;
                    string newBtypeID = string.Empty;
                    // Holds the caption resolved for the row being processed. It is reassigned for
                    // every row, including rows whose code is then ignored.
                    string name = string.Empty;
                    string customitemname = string.Empty;
                    // Rows are applied in the order the query returns them, and each match
                    // overwrites its caption variable. When two rows carry the same usercode, the
                    // later one wins.
                    foreach (var item in PtypeFields)
                    {
                        // A non-empty newfname overrides fullname. Example: newfname "" with
                        // fullname "商品编号" yields "商品编号", and newfname "货号" with the same fullname
                        // yields "货号". A row with neither yields an empty caption, because both
                        // reads default to "".
                        name = string.IsNullOrEmpty(item.GetValue<string>("newfname", "")) ? item.GetValue<string>("fullname", "") : item.GetValue<string>("newfname", "");
                        // Only codes listed in oldPortFields reach the assignments below. Any
                        // other usercode in customname is read but has no effect on the columns.
                        if (oldPortFields.Contains(item.GetValue<string>("usercode", "")))
                        {
                            // Each comparison is exact and case-sensitive, and the if statements
                            // are not chained. Every row is tested against all thirteen codes, and
                            // only the equal one assigns.
                            if (item.GetValue<string>("usercode", "") == "UserCode")
                                newUserCode = name;
                            if (item.GetValue<string>("usercode", "") == "FullName")
                                newFullName = name;
                            if (item.GetValue<string>("usercode", "") == "Name")
                                newName = name;
                            if (item.GetValue<string>("usercode", "") == "PyCode")
                                newPyCode = name;
                            if (item.GetValue<string>("usercode", "") == "Standard")
                                newStandard = name;
                            if (item.GetValue<string>("usercode", "") == "EntryCode")
                                newEntryCode = name;
                            if (item.GetValue<string>("usercode", "") == "Type")
                                newType = name;
                            if (item.GetValue<string>("usercode", "") == "Area")
                                newArea = name;
                            if (item.GetValue<string>("usercode", "") == "Weight")
                                newWeight = name;
                            // The code volume is lower case here and in oldPortFields, unlike the
                            // codes around it. The stored usercode must be spelled "volume"
                            // exactly to rename the volume column.
                            if (item.GetValue<string>("usercode", "") == "volume")
                                newvolume = name;
                            // The caption from the category code labels the categoryfullname
                            // column further down, not a column named after the code itself.
                            if (item.GetValue<string>("usercode", "") == "PtypeCategoryID")
                                newPtypeCategoryID = name;
                            // In the same way, the BtypeID caption labels the ptypebfullname
                            // column.
                            if (item.GetValue<string>("usercode", "") == "BtypeID")
                                newBtypeID = name;
                            if (item.GetValue<string>("usercode", "") == "customitemname")
                                customitemname = name;
                        }
                    }

                    // Goods rows are keyed by typeid and displayed by fullname. MaxLayer and
                    // RootLayerIdLength are handed to the framework base class. Across the configs
                    // here RootLayerIdLength takes the values 1, 5, 10 and 15, and goods use 5.
                    this.KeyField = "typeid";
                    this.DisplayName = "商品";
                    this.DisplayField = "fullname";
                    this.MaxLayer = 10;
                    this.RootLayerIdLength = 5;
                    // Each AddDisplayField call appends one column: field type, field name,
                    // caption, width, and for numeric columns a format tag such as qty, price,
                    // tax, discount, total or 整数. Several columns take their caption from the
                    // customname lookup above: usercode, fullname, name, standard, type, area,
                    // pycode, categoryfullname, ptypebfullname and, when shown, weight and volume.
                    // The other columns carry literal captions.
                    this.AddDisplayField(XWFieldType.String, "usercode", newUserCode, 100);
                    this.AddDisplayField(XWFieldType.String, "fullname", newFullName, 160);
                    this.AddDisplayField(XWFieldType.String, "name", newName, 80);
                    this.AddDisplayField(XWFieldType.String, "multentrycode", "商品多条码", 80);
                    this.AddDisplayField(XWFieldType.String, "standard", newStandard, 80);
                    this.AddDisplayField(XWFieldType.String, "type", newType, 80);
                    this.AddDisplayField(XWFieldType.String, "area", newArea, 80);
                    // usefullifeday is a Float column with the 整数 format tag. The repair configs
                    // use the same tag for maintenance days and mileages.
                    this.AddDisplayField(XWFieldType.Float, "usefullifeday", "有效期", 80, "整数");
                    this.AddDisplayField(XWFieldType.String, "pycode", newPyCode, 80);
                    this.AddDisplayField(XWFieldType.String, "comment", "商品备注", 250);
                    this.AddDisplayField(XWFieldType.String, "categoryfullname", newPtypeCategoryID, 80);
                    this.AddDisplayField(XWFieldType.String, "baseunitentrycode", "基本单位条码", 100);
                    this.AddDisplayField(XWFieldType.String, "unit1entrycode", "辅助单位1条码", 100);
                    this.AddDisplayField(XWFieldType.String, "unit2entrycode", "辅助单位2条码", 100);
                    this.AddDisplayField(XWFieldType.String, "unit3entrycode", "辅助单位3条码", 100);
                    // The three unit conversion rates use the qty format. Weight, volume and the
                    // staff commission rate use the same tag.
                    this.AddDisplayField(XWFieldType.Float, "unit1rate", "辅助单位1换算率", 100, "qty");
                    this.AddDisplayField(XWFieldType.Float, "unit2rate", "辅助单位2换算率", 100, "qty");
                    this.AddDisplayField(XWFieldType.Float, "unit3rate", "辅助单位3换算率", 100, "qty");
                    this.AddDisplayField(XWFieldType.String, "baseunit1fullname", "基本单位名称", 100);
                    this.AddDisplayField(XWFieldType.String, "unit1fullname", "辅助单位1名称", 100);
                    this.AddDisplayField(XWFieldType.String, "unit2fullname", "辅助单位2名称", 100);
                    this.AddDisplayField(XWFieldType.String, "unit3fullname", "辅助单位3名称", 100);
                    this.AddDisplayField(XWFieldType.String, "ptypebfullname", newBtypeID, 200);
                    this.AddDisplayField(XWFieldType.String, "othercomment1", "备注1", 200);
                    this.AddDisplayField(XWFieldType.String, "othercomment2", "备注2", 200);
                    this.AddDisplayField(XWFieldType.String, "othercomment3", "备注3", 200);
                    this.AddDisplayField(XWFieldType.String, "othercomment4", "备注4", 200);
                    this.AddDisplayField(XWFieldType.String, "othercomment5", "备注5", 200);
                    this.AddDisplayField(XWFieldType.String, "plucode", "PLU码", 80);
                    // Weight and volume columns are added only when SysData.UseTransport is true.
                    // The flag is read once, when this constructor runs.
                    if (SysData.UseTransport)
                    {
                        this.AddDisplayField(XWFieldType.Float, "weight", newWeight, 80, "qty");
                        this.AddDisplayField(XWFieldType.Float, "volume", newvolume, 80, "qty");
                    }
                    // The brand-name column is likewise added only when SysData.useLanvatoType is
                    // set at construction time.
                    if (SysData.useLanvatoType) {
                        this.AddDisplayField(XWFieldType.String, "lanvatofullname", "品牌名称", 200);
                    }
                    // The two default tax-rate columns come after the optional transport and brand
                    // columns and before the price columns, whichever flags are on.
                    this.AddDisplayField(XWFieldType.Float, "buydefaultrate", "采购默认税率值", 80, "tax");
                    this.AddDisplayField(XWFieldType.Float, "saledefaultrate", "销售默认税率值", 80, "tax");
                    // Adds one column per PriceNameSet row: filedname is lower-cased to form the
                    // field name, and setname becomes the caption. Example: filedname
                    // "RetailPrice" with setname "零售价" adds the Float column "retailprice",
                    // captioned 零售价, with the price format. Two rows whose filedname differ only
                    // in case would produce the same field name.
                    foreach (var Price in ihol)
                    {
                        this.AddDisplayField(XWFieldType.Float, Price.GetValue<string>("filedname").ToLower(), Price.GetValue<string>("setname"), 80, "price");
                    }
                    // sonnum is registered as a fixed cache field, as in most configs here. The
                    // asset-card, POS, cargo and bank configs leave it out, as do the category
                    // configs from ExpenseTypeCacheData through InventoryTypeCacheData.
                    this.AddFixedCacheField("sonnum");
                }
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // XWBaseInfoCacheData.GetDelta sends the string ptype_qp as @DbName to the
                // Web_CacheBaseInfo procedure. It is the same string used as the permission key
                // for the ptype group.
                string table = "ptype_qp";
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData(table);

                return dataProvider;
            }

            /// <summary>
            /// 获取自定义名称
            /// </summary>
            /// <returns></returns>
            public IHashObjectList GetCustomName() {
                // Returns the goods customname rows for the current user, decided inside one T-SQL
                // batch. If no row exists for tablename Ptype and this user, the shared rows
                // (etypeid empty or NULL) are returned; otherwise only the user's own rows are. A
                // user's rows replace the shared set as a whole rather than field by field. A user
                // with a row only for UserCode therefore gets empty captions for the other codes
                // in PtypeBaseInfoConfig.
                using (DbHelper db = AppUtils.CreateDbHelper())
                {
                    // A null UserID is bound as an empty string, so the parameter always has a
                    // value.
                    db.AddParameter("@etypeid", UserInfo.UserID ?? string.Empty);
                    IHashObjectList ihol = db.Select(@"IF NOT EXISTS(SELECT 1 FROM customname WHERE tablename='Ptype' AND ETypeid=@etypeid)
                                    BEGIN
	                                    SELECT * FROM customname WHERE tablename='ptype' AND (etypeid='' OR Etypeid IS NULL)
                                    END
                                    ELSE
	                                    SELECT * FROM customname WHERE tablename='ptype' AND Etypeid=@etypeid
                                    ");
                    
                    // Returning from inside the using block still disposes the DbHelper before the
                    // caller receives the list.
                    return ihol;
                }
            }
        }

        /// <summary>
        /// 往来单位基本信息配置
        /// </summary>
        public class BtypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// Chains to the typed constructor with BtypeTypeEnum.Btype, so a default instance is
            /// the 往来单位 variant.
            /// </summary>
            public  BtypeBaseInfoConfig() :this(CarpaServer.Utils.BtypeTypeEnum.Btype)
            {

            }

            /// <summary>
            /// 往来单位基本信息配置
            /// </summary>
            public BtypeBaseInfoConfig(CarpaServer.Utils.BtypeTypeEnum type)
            {
                // Any enum value other than Btype gives the 结算单位 prefix. Most captions are built
                // from this prefix with string.Format, so "{0}编号" becomes 往来单位编号 or 结算单位编号. The
                // captions for area, payment terms, discounts, linked employee and level stay
                // fixed.
                string typeText = type == CarpaServer.Utils.BtypeTypeEnum.Btype ? "往来单位" : "结算单位";
                this.KeyField = "typeid";
                this.DisplayName = typeText;
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 10;
                this.AddDisplayField(XWFieldType.String, "usercode", string.Format("{0}编号", typeText), 100);
                this.AddDisplayField(XWFieldType.String, "fullname", string.Format("{0}名称", typeText), 160);
                this.AddDisplayField(XWFieldType.String, "name", string.Format("{0}简名", typeText), 60);
                this.AddDisplayField(XWFieldType.String, "tel1", string.Format("{0}电话1", typeText), 80);
                this.AddDisplayField(XWFieldType.String, "tel2", string.Format("{0}电话2", typeText), 80);
                this.AddDisplayField(XWFieldType.String, "tel3", string.Format("{0}电话3", typeText), 80);
                this.AddDisplayField(XWFieldType.String, "telandaddress", string.Format("{0}详细地址", typeText), 80);
                this.AddDisplayField(XWFieldType.String, "postcode", string.Format("{0}邮编", typeText), 80);
                this.AddDisplayField(XWFieldType.String, "www", string.Format("{0}网络地址", typeText), 80);
                this.AddDisplayField(XWFieldType.String, "email", string.Format("{0}电子邮件", typeText), 80);
                this.AddDisplayField(XWFieldType.String, "fax", string.Format("{0}传真", typeText), 80);
                this.AddDisplayField(XWFieldType.String, "areatypename", "所属地区", 80);
                this.AddDisplayField(XWFieldType.String, "taxnumber", string.Format("{0}税号", typeText), 80);
                this.AddDisplayField(XWFieldType.String, "bank", string.Format("{0}银行户名", typeText), 80);
                this.AddDisplayField(XWFieldType.String, "bankname", string.Format("{0}开户银行", typeText), 80);
                this.AddDisplayField(XWFieldType.String, "bankandacount", string.Format("{0}银行账号", typeText), 80);
                this.AddDisplayField(XWFieldType.String, "linkman1", string.Format("{0}联系人1", typeText), 180);
                this.AddDisplayField(XWFieldType.String, "linktel1", string.Format("{0}联系人1电话", typeText), 180);
                this.AddDisplayField(XWFieldType.String, "linkmobile1", string.Format("{0}联系人1手机", typeText), 180);
                this.AddDisplayField(XWFieldType.String, "linkman2", string.Format("{0}联系人2", typeText), 180);
                this.AddDisplayField(XWFieldType.String, "linktel2", string.Format("{0}联系人2电话", typeText), 180);
                this.AddDisplayField(XWFieldType.String, "linkmobile2", string.Format("{0}联系人2手机", typeText), 180);
                this.AddDisplayField(XWFieldType.String, "pycode", string.Format("{0}拼音码", typeText), 250);
                this.AddDisplayField(XWFieldType.String, "arlimittime", "收款期限", 250);
                this.AddDisplayField(XWFieldType.String, "paymentltime", "付款期限", 250);
                // Both discount columns use the discount format tag. The staff minimum-discount
                // columns use it too.
                this.AddDisplayField(XWFieldType.Float, "salezekou", "销售折扣", 80, "discount");
                this.AddDisplayField(XWFieldType.Float, "buyzekou", "采购折扣", 80, "discount");
                this.AddDisplayField(XWFieldType.String, "linkemployee", "关联职员", 250);
                this.AddDisplayField(XWFieldType.String, "comment", string.Format("{0}备注", typeText), 250);
                this.AddDisplayField(XWFieldType.String, "sheng", string.Format("{0}省", typeText), 100);
                this.AddDisplayField(XWFieldType.String, "shi", string.Format("{0}市", typeText), 100);
                this.AddDisplayField(XWFieldType.String, "xian", string.Format("{0}县", typeText), 100);
                this.AddDisplayField(XWFieldType.String, "blevel", "单位等级", 100);

                this.AddFixedCacheField("sonnum");

                // Appends one extra column per distinct CustomerOrder defined for btype or gtype.
                // GROUP BY collapses duplicates and ORDER BY sets the column order. Example:
                // orders 1 and 3 add basefullname1 and basefullname3, captioned (往来单位)自定义1 and
                // (往来单位)自定义3 for the default variant, or with 结算单位 inside the brackets otherwise.
                using (DbHelper db = AppUtils.CreateDbHelper())
                {
                    var result = db.Select("SELECT CustomerOrder FROM CustomBASeInforColumnsDefines WHERE BASeType in('btype','gtype') GROUP BY CustomerOrder ORDER BY CustomerOrder");
                    // A null or empty result adds no custom columns and leaves the fixed column
                    // list as it is.
                    if (result != null && result.Count > 0) {
                        foreach (var item in result)
                        {
                            this.AddDisplayField(XWFieldType.String, string.Format("basefullname{0}", item["customerorder"]), string.Format("({0})自定义{1}", typeText, item["customerorder"]), 150);
                        }
                    }
                }
                
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // Business units cache from the btype type name, which JtypeBaseInfoConfig also
                // uses, so both configs get their delta rows from the same procedure call shape.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("btype");

                return dataProvider;
            }
        }

        /// <summary>
        /// 客户信息配置
        /// </summary>
        public class JtypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// Chains to the typed constructor with BtypeTypeEnum.Btype.
            /// </summary>
            public JtypeBaseInfoConfig() :this(CarpaServer.Utils.BtypeTypeEnum.Btype)
            {

            }

            /// <summary>
            /// 客户基本信息配置
            /// </summary>
            public JtypeBaseInfoConfig(CarpaServer.Utils.BtypeTypeEnum type)
            {
                // Customer captions are literal strings beginning with 客户. Compared with the
                // business-unit config, this adds the settlement-unit code and name columns and
                // reads no custom basefullname columns from the database.
                this.KeyField = "typeid";
                this.DisplayName = "客户";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 10;
                this.AddDisplayField(XWFieldType.String, "usercode", "客户编号", 100);
                this.AddDisplayField(XWFieldType.String, "fullname", "客户名称", 160);
                this.AddDisplayField(XWFieldType.String, "name", "客户简名", 60);
                this.AddDisplayField(XWFieldType.String, "denusercode", "结算单位编号", 160);
                this.AddDisplayField(XWFieldType.String, "denfullname", "结算单位名称", 160);
                this.AddDisplayField(XWFieldType.String, "tel1", "客户电话1", 80);
                this.AddDisplayField(XWFieldType.String, "tel2", "客户电话2", 80);
                this.AddDisplayField(XWFieldType.String, "tel3", "客户电话3", 80);
                this.AddDisplayField(XWFieldType.String, "telandaddress", "客户详细地址", 80);
                this.AddDisplayField(XWFieldType.String, "postcode", "客户邮编", 80);
                this.AddDisplayField(XWFieldType.String, "www", "客户网络地址", 80);
                this.AddDisplayField(XWFieldType.String, "email", "客户电子邮件", 80);
                this.AddDisplayField(XWFieldType.String, "fax", "客户传真", 80);
                this.AddDisplayField(XWFieldType.String, "areatypename", "所属地区", 80);
                this.AddDisplayField(XWFieldType.String, "taxnumber", "客户税号", 80);
                this.AddDisplayField(XWFieldType.String, "bank", "客户银行户名", 80);
                this.AddDisplayField(XWFieldType.String, "bankname", "客户开户银行", 80);
                this.AddDisplayField(XWFieldType.String, "bankandacount", "客户银行账号", 80);
                this.AddDisplayField(XWFieldType.String, "linkman1", "客户联系人1", 180);
                this.AddDisplayField(XWFieldType.String, "linktel1", "客户联系人1电话", 180);
                this.AddDisplayField(XWFieldType.String, "linkmobile1", "客户联系人1手机", 180);
                this.AddDisplayField(XWFieldType.String, "linkman2", "客户联系人2", 180);
                this.AddDisplayField(XWFieldType.String, "linktel2", "客户联系人2电话", 180);
                this.AddDisplayField(XWFieldType.String, "linkmobile2", "客户联系人2手机", 180);
                this.AddDisplayField(XWFieldType.String, "pycode", "客户拼音码", 250);
                this.AddDisplayField(XWFieldType.String, "arlimittime", "收款期限", 250);
                this.AddDisplayField(XWFieldType.String, "paymentltime", "付款期限", 250);
                this.AddDisplayField(XWFieldType.Float, "salezekou", "销售折扣", 80, "discount");
                this.AddDisplayField(XWFieldType.Float, "buyzekou", "采购折扣", 80, "discount");
                this.AddDisplayField(XWFieldType.String, "linkemployee", "关联职员", 250);
                this.AddDisplayField(XWFieldType.String, "comment", "客户备注", 250);
                this.AddDisplayField(XWFieldType.String, "sheng", "客户省", 100);
                this.AddDisplayField(XWFieldType.String, "shi", "客户市", 100);
                this.AddDisplayField(XWFieldType.String, "xian", "客户区/县", 100);
                this.AddDisplayField(XWFieldType.String, "blevel", "单位等级", 100);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // Customers share the btype cache type name with BtypeBaseInfoConfig.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("btype");

                return dataProvider;
            }
        }
        /// <summary>
        /// 供货商信息配置
        /// </summary>
        public class GtypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// Chains to the typed constructor with BtypeTypeEnum.Btype.
            /// </summary>
            public GtypeBaseInfoConfig() : this(CarpaServer.Utils.BtypeTypeEnum.Btype)
            {

            }

            /// <summary>
            /// 供货商基本信息配置
            /// </summary>
            public GtypeBaseInfoConfig(CarpaServer.Utils.BtypeTypeEnum type)
            {
                // Supplier columns follow the customer set with 供货商 captions. Here fullname is
                // added after the three phone columns and is wider, at 260.
                this.KeyField = "typeid";
                this.DisplayName = "供货商";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 10;
                this.AddDisplayField(XWFieldType.String, "usercode", "供货商编号", 100);
                this.AddDisplayField(XWFieldType.String, "name", "供货商简名", 60);
                this.AddDisplayField(XWFieldType.String, "denusercode", "结算单位编号", 160);
                this.AddDisplayField(XWFieldType.String, "denfullname", "结算单位名称", 160);
                this.AddDisplayField(XWFieldType.String, "tel1", "供货商电话1", 80);
                this.AddDisplayField(XWFieldType.String, "tel2", "供货商电话2", 80);
                this.AddDisplayField(XWFieldType.String, "tel3", "供货商电话3", 80);
                this.AddDisplayField(XWFieldType.String, "fullname", "供货商名称", 260);
                this.AddDisplayField(XWFieldType.String, "telandaddress", "供货商详细地址", 80);
                this.AddDisplayField(XWFieldType.String, "postcode", "供货商邮编", 80);
                this.AddDisplayField(XWFieldType.String, "www", "供货商网络地址", 80);
                this.AddDisplayField(XWFieldType.String, "email", "供货商电子邮件", 80);
                this.AddDisplayField(XWFieldType.String, "fax", "供货商传真", 80);
                this.AddDisplayField(XWFieldType.String, "areatypename", "所属地区", 80);
                this.AddDisplayField(XWFieldType.String, "taxnumber", "供货商税号", 80);
                this.AddDisplayField(XWFieldType.String, "bank", "供货商银行户名", 80);
                this.AddDisplayField(XWFieldType.String, "bankname", "供货商开户银行", 80);
                this.AddDisplayField(XWFieldType.String, "bankandacount", "供货商银行账号", 80);
                this.AddDisplayField(XWFieldType.String, "linkman1", "供货商联系人1", 180);
                this.AddDisplayField(XWFieldType.String, "linktel1", "供货商联系人1电话", 180);
                this.AddDisplayField(XWFieldType.String, "linkmobile1", "供货商联系人1手机", 180);
                this.AddDisplayField(XWFieldType.String, "linkman2", "供货商联系人2", 180);
                this.AddDisplayField(XWFieldType.String, "linktel2", "供货商联系人2电话", 180);
                this.AddDisplayField(XWFieldType.String, "linkmobile2", "供货商联系人2手机", 180);
                this.AddDisplayField(XWFieldType.String, "pycode", "供货商拼音码", 250);
                this.AddDisplayField(XWFieldType.String, "arlimittime", "收款期限", 250);
                this.AddDisplayField(XWFieldType.String, "paymentltime", "付款期限", 250);
                this.AddDisplayField(XWFieldType.Float, "salezekou", "销售折扣", 80, "discount");
                this.AddDisplayField(XWFieldType.Float, "buyzekou", "采购折扣", 80, "discount");
                this.AddDisplayField(XWFieldType.String, "linkemployee", "关联职员", 250);
                this.AddDisplayField(XWFieldType.String, "comment", "供货商备注", 250);
                this.AddDisplayField(XWFieldType.String, "sheng", "供货商省", 100);
                this.AddDisplayField(XWFieldType.String, "shi", "供货商市", 100);
                this.AddDisplayField(XWFieldType.String, "xian", "供货商区/县", 100);
                this.AddDisplayField(XWFieldType.String, "blevel", "单位等级", 100);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // Suppliers cache from gbtype, the same type name GBtypeBaseInfoConfig uses.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("gbtype");

                return dataProvider;
            }
        }
        /// <summary>
        /// 供货商信息配置
        /// </summary>
        public class GBtypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// Chains to the typed constructor with BtypeTypeEnum.Btype.
            /// </summary>
            public GBtypeBaseInfoConfig() : this(CarpaServer.Utils.BtypeTypeEnum.Btype)
            {

            }

            /// <summary>
            /// 供货商基本信息配置
            /// </summary>
            public GBtypeBaseInfoConfig(CarpaServer.Utils.BtypeTypeEnum type)
            {
                // Same supplier layout as GtypeBaseInfoConfig but without the three phone columns.
                // fullname directly follows the settlement-unit columns.
                this.KeyField = "typeid";
                this.DisplayName = "供货商";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 10;
                this.AddDisplayField(XWFieldType.String, "usercode", "供货商编号", 100);
                this.AddDisplayField(XWFieldType.String, "name", "供货商简名", 60);
                this.AddDisplayField(XWFieldType.String, "denusercode", "结算单位编号", 160);
                this.AddDisplayField(XWFieldType.String, "denfullname", "结算单位名称", 160);
                this.AddDisplayField(XWFieldType.String, "fullname", "供货商名称", 260);
                this.AddDisplayField(XWFieldType.String, "telandaddress", "供货商详细地址", 80);
                this.AddDisplayField(XWFieldType.String, "postcode", "供货商邮编", 80);
                this.AddDisplayField(XWFieldType.String, "www", "供货商网络地址", 80);
                this.AddDisplayField(XWFieldType.String, "email", "供货商电子邮件", 80);
                this.AddDisplayField(XWFieldType.String, "fax", "供货商传真", 80);
                this.AddDisplayField(XWFieldType.String, "areatypename", "所属地区", 80);
                this.AddDisplayField(XWFieldType.String, "taxnumber", "供货商税号", 80);
                this.AddDisplayField(XWFieldType.String, "bank", "供货商银行户名", 80);
                this.AddDisplayField(XWFieldType.String, "bankname", "供货商开户银行", 80);
                this.AddDisplayField(XWFieldType.String, "bankandacount", "供货商银行账号", 80);
                this.AddDisplayField(XWFieldType.String, "linkman1", "供货商联系人1", 180);
                this.AddDisplayField(XWFieldType.String, "linktel1", "供货商联系人1电话", 180);
                this.AddDisplayField(XWFieldType.String, "linkmobile1", "供货商联系人1手机", 180);
                this.AddDisplayField(XWFieldType.String, "linkman2", "供货商联系人2", 180);
                this.AddDisplayField(XWFieldType.String, "linktel2", "供货商联系人2电话", 180);
                this.AddDisplayField(XWFieldType.String, "linkmobile2", "供货商联系人2手机", 180);
                this.AddDisplayField(XWFieldType.String, "pycode", "供货商拼音码", 250);
                this.AddDisplayField(XWFieldType.String, "arlimittime", "收款期限", 250);
                this.AddDisplayField(XWFieldType.String, "paymentltime", "付款期限", 250);
                this.AddDisplayField(XWFieldType.Float, "salezekou", "销售折扣", 80, "discount");
                this.AddDisplayField(XWFieldType.Float, "buyzekou", "采购折扣", 80, "discount");
                this.AddDisplayField(XWFieldType.String, "linkemployee", "关联职员", 250);
                this.AddDisplayField(XWFieldType.String, "comment", "供货商备注", 250);
                this.AddDisplayField(XWFieldType.String, "sheng", "供货商省", 100);
                this.AddDisplayField(XWFieldType.String, "shi", "供货商市", 100);
                this.AddDisplayField(XWFieldType.String, "xian", "供货商区/县", 100);
                this.AddDisplayField(XWFieldType.String, "blevel", "单位等级", 100);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // Shares the gbtype cache type name with GtypeBaseInfoConfig.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("gbtype");

                return dataProvider;
            }
        }
        /// <summary>
        /// 职员基本信息配置
        /// </summary>
        public class EtypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// 职员基本信息配置
            /// </summary>
            public EtypeBaseInfoConfig()
            {
                // Staff config. birthday is a DateTime column, the rounding limit uses the total
                // format, the commission rate uses qty, and the two minimum discounts use
                // discount. kfullname shows the default warehouse for new documents.
                this.KeyField = "typeid";
                this.DisplayName = "职员";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 10;
                this.AddDisplayField(XWFieldType.String, "usercode", "职员编号", 100);
                this.AddDisplayField(XWFieldType.String, "fullname", "职员名称", 160);
                this.AddDisplayField(XWFieldType.String, "syyusercode", "收银员编号", 100);
                this.AddDisplayField(XWFieldType.String, "syyfullname", "收银员名称", 200);
                this.AddDisplayField(XWFieldType.DateTime, "birthday", "出生日期", 60);
                this.AddDisplayField(XWFieldType.String, "tel", "办公电话", 80);
                this.AddDisplayField(XWFieldType.String, "mob", "移动电话", 80);
                this.AddDisplayField(XWFieldType.String, "mail", "电子邮件", 80);
                this.AddDisplayField(XWFieldType.String, "job", "职位", 80);
                this.AddDisplayField(XWFieldType.String, "postcode", "邮编", 80);
                this.AddDisplayField(XWFieldType.String, "address", "联系地址", 80);
                this.AddDisplayField(XWFieldType.String, "department", "所属部门", 80);
                this.AddDisplayField(XWFieldType.String, "pycode", "职员拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "职员备注", 250);
                this.AddDisplayField(XWFieldType.String, "ifpic", "职员照片", 60);
                this.AddDisplayField(XWFieldType.Float, "maxpre", "每单抹零限额", 60, "total");
                this.AddDisplayField(XWFieldType.Float, "tichengrate", "提成比例(%)", 60, "qty");
                this.AddDisplayField(XWFieldType.Float, "buyerminvalue", "采购最低下限折扣", 60, "discount");
                this.AddDisplayField(XWFieldType.Float, "saleminvalue", "销售最低下限折扣", 60, "discount");
                this.AddDisplayField(XWFieldType.String, "kfullname", "开单默认仓库", 250);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // employee is also the permission key that GetDisallowFields uses for the etype
                // group.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("employee");

                return dataProvider;
            }
        }
        /// <summary>
        /// 仓库 基本信息配置
        /// </summary>
        public class KtypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// Warehouse config with a root layer id length of 5, like goods. It is the only
            /// warehouse variant here whose columns depend on a runtime flag.
            /// </summary>
            public KtypeBaseInfoConfig()
            {
                this.KeyField = "typeid";
                this.DisplayName = "仓库";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "仓库编号", 100);
                this.AddDisplayField(XWFieldType.String, "fullname", "仓库名称", 160);
                // When UserConfig.IsPosStart is true, the store code and name columns are inserted
                // right after fullname. The flag is read once, at construction.
                if (UserConfig.IsPosStart) {
                    this.AddDisplayField(XWFieldType.String, "mdusercode", "门店编号", 100);
                    this.AddDisplayField(XWFieldType.String, "mdfullname", "门店名称", 200);
                }
                this.AddDisplayField(XWFieldType.String, "name", "仓库简名", 80);
                this.AddDisplayField(XWFieldType.String, "add", "仓库详细地址", 80);
                this.AddDisplayField(XWFieldType.String, "tel", "仓库电话", 80);
                this.AddDisplayField(XWFieldType.String, "linkman", "仓库联系人", 100);
                this.AddDisplayField(XWFieldType.String, "pycode", "仓库拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "仓库备注", 250);
                this.AddDisplayField(XWFieldType.String, "job", "职位", 100);
                this.AddDisplayField(XWFieldType.String, "mobile", "手机", 100);
                this.AddDisplayField(XWFieldType.String, "sheng", "省", 100);
                this.AddDisplayField(XWFieldType.String, "shi", "市", 100);
                this.AddDisplayField(XWFieldType.String, "xian", "区/县", 100);
                this.AddDisplayField(XWFieldType.String, "postcode", "邮编", 100);

                this.AddFixedCacheField("sonnum");

                // Among the configs here, only this one and PosBaseInfoConfig set
                // BaseInfoMaxVersionField. The name xiwamaxnumber matches the XiWaMaxNumber column
                // that the delta queries compare with lastMaxVersion.
                this.BaseInfoMaxVersionField = "xiwamaxnumber";
            }
            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // stock is shared with the outbound and inbound warehouse configs, and it is the
                // permission key for all three warehouse groups.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("stock");

                return dataProvider;
            }
        }

        /// <summary>
        /// 仓库 基本信息配置
        /// </summary>
        public class KtypeBaseInfoConfig1 : XWBaseInfoConfig
        {
            /// <summary>
            /// Outbound warehouse variant: the same columns as the warehouse config with 出库仓库
            /// captions, but no POS store columns and no BaseInfoMaxVersionField.
            /// </summary>
            public KtypeBaseInfoConfig1()
            {
                this.KeyField = "typeid";
                this.DisplayName = "出库仓库";  
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "出库仓库编号", 100);
                this.AddDisplayField(XWFieldType.String, "fullname", "出库仓库名称", 160);
                this.AddDisplayField(XWFieldType.String, "name", "出库仓库简名", 80);
                this.AddDisplayField(XWFieldType.String, "add", "出库仓库详细地址", 100);
                this.AddDisplayField(XWFieldType.String, "tel", "出库仓库电话", 100);
                this.AddDisplayField(XWFieldType.String, "linkman", "出库仓库联系人", 100);
                this.AddDisplayField(XWFieldType.String, "pycode", "出库仓库拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "出库仓库备注", 250);
                this.AddDisplayField(XWFieldType.String, "job", "出库仓库职位", 100);
                this.AddDisplayField(XWFieldType.String, "mobile", "出库仓库手机", 100);
                this.AddDisplayField(XWFieldType.String, "sheng", "出库仓库省", 100);
                this.AddDisplayField(XWFieldType.String, "shi", "出库仓库市", 100);
                this.AddDisplayField(XWFieldType.String, "xian", "出库仓库区/县", 100);
                this.AddDisplayField(XWFieldType.String, "postcode", "出库仓库邮编", 100);
                this.AddFixedCacheField("sonnum");
            }
            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("stock");

                return dataProvider;
            }
        }

        /// <summary>
        /// 仓库 基本信息配置
        /// </summary>
        public class KtypeBaseInfoConfig2 : XWBaseInfoConfig
        {
            /// <summary>
            /// Inbound warehouse variant, matching the outbound one except for the 入库仓库 captions.
            /// </summary>
            public KtypeBaseInfoConfig2()
            {
                this.KeyField = "typeid";
                this.DisplayName = "入库仓库";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "入库仓库编号", 100);
                this.AddDisplayField(XWFieldType.String, "fullname", "入库仓库名称", 160);
                this.AddDisplayField(XWFieldType.String, "name", "入库仓库简名", 80);
                this.AddDisplayField(XWFieldType.String, "add", "入库仓库详细地址", 100);
                this.AddDisplayField(XWFieldType.String, "tel", "入库仓库电话", 100);
                this.AddDisplayField(XWFieldType.String, "linkman", "入库仓库联系人", 100);
                this.AddDisplayField(XWFieldType.String, "pycode", "入库仓库拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "入库仓库备注", 250);
                this.AddDisplayField(XWFieldType.String, "job", "入库仓库职位", 100);
                this.AddDisplayField(XWFieldType.String, "mobile", "入库仓库手机", 100);
                this.AddDisplayField(XWFieldType.String, "sheng", "入库仓库省", 100);
                this.AddDisplayField(XWFieldType.String, "shi", "入库仓库市", 100);
                this.AddDisplayField(XWFieldType.String, "xian", "入库仓库区/县", 100);
                this.AddDisplayField(XWFieldType.String, "postcode", "入库仓库邮编", 100);
                this.AddFixedCacheField("sonnum");
            }
            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("stock");

                return dataProvider;
            }
        }

        /// <summary>
        /// 部门 基本信息配置
        /// </summary>
        public class DtypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// 部门基本信息配置
            /// </summary>
            public DtypeBaseInfoConfig()
            {
                // Department config with root layer id length 5. Its cache type name and its
                // permission key are both department.
                this.KeyField = "typeid";
                this.DisplayName = "部门";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "部门编号", 100);
                this.AddDisplayField(XWFieldType.String, "fullname", "部门名称", 160);
                this.AddDisplayField(XWFieldType.String, "name", "部门简名", 80);
                this.AddDisplayField(XWFieldType.String, "tel", "部门电话", 80);
                this.AddDisplayField(XWFieldType.String, "fax", "部门传真", 80);
                this.AddDisplayField(XWFieldType.String, "linkman", "部门负责人", 100);
                this.AddDisplayField(XWFieldType.String, "pycode", "部门拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "部门备注", 250);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("department");

                return dataProvider;
            }
        }

        /// <summary>
        /// 分支机构 基本信息配置
        /// </summary>
        public class StypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// 配置信息
            /// </summary>
            public StypeBaseInfoConfig()
            {
                // Branch config. It lists the linked customer (btype1) and supplier (btype2) codes
                // and names and the applicable price name, with the branch name and comment placed
                // last.
                this.KeyField = "typeid";
                this.DisplayName = "分支机构";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "分支机构编号", 100);
                this.AddDisplayField(XWFieldType.String, "fullname", "分支机构名称", 160);
                this.AddDisplayField(XWFieldType.String, "tel", "分支机构电话", 80);
                this.AddDisplayField(XWFieldType.String, "linkman", "分支机构联系人", 100);
                this.AddDisplayField(XWFieldType.String, "btype1usercode", "对应客户编号", 100);
                this.AddDisplayField(XWFieldType.String, "btype1full", "对应客户名称", 100);
                this.AddDisplayField(XWFieldType.String, "btype2usercode", "对应供货商编号", 100);
                this.AddDisplayField(XWFieldType.String, "btype2full", "对应供货商名称", 100);
                this.AddDisplayField(XWFieldType.String, "pycode", "分支机构拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "pricetypefull", "适用价格", 100);
                this.AddDisplayField(XWFieldType.String, "name", "分支机构简名", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "分支机构备注", 100);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("stype");

                return dataProvider;
            }
        }

        /// <summary>
        /// 地区 基本信息配置
        /// </summary>
        public class AreatypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// 配置信息
            /// </summary>
            public AreatypeBaseInfoConfig()
            {
                // Area config with root layer id length 5. Its cache type name and permission key
                // are both areatype.
                this.KeyField = "typeid";
                this.DisplayName = "地区";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "地区编号", 100);
                this.AddDisplayField(XWFieldType.String, "fullname", "地区名称", 200);
                this.AddDisplayField(XWFieldType.String, "name", "地区简名", 80);
                this.AddDisplayField(XWFieldType.String, "tel", "地区电话", 80);
                this.AddDisplayField(XWFieldType.String, "linkman", "地区负责人", 100);
                this.AddDisplayField(XWFieldType.String, "pycode", "地区拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "地区备注", 250);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("areatype");

                return dataProvider;
            }
        }

        /// <summary>
        /// 银行账户
        /// </summary>
        public class AtypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// 配置信息
            /// </summary>
            public AtypeBaseInfoConfig()
            {
                // KeyId and KeyField are both ntypeid here. The AtypeBaseInfoConfigNew subclass
                // keeps KeyField but switches KeyId to nid and turns on UseKeyId.
                this.KeyId = "ntypeid";
                this.KeyField = "ntypeid";
                this.DisplayName = "银行账户";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 10;
                this.AddDisplayField(XWFieldType.String, "usercode", "银行账户编号", 160);
                this.AddDisplayField(XWFieldType.String, "fullname", "银行账户名称", 260);
                this.AddDisplayField(XWFieldType.String, "comment", "银行账户备注", 250);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // The cache filter is a WHERE fragment of ntypeid prefixes and exact ids. One of
                // those ids is -99999, the same ntypeid given to the synthetic 【多账户】 row that
                // XWBaseAtypeInfoCacheData adds to every result. The fragment is pasted as written
                // in front of the version condition.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseAtypeInfoCacheData(@"ntypeid like '0000100003%' or ntypeid like '0000100004%' or ntypeid like '0000100016%' or ntypeid = '0000200005' or ntypeid = '0000200006' or ntypeid = '0000100009' or ntypeid = '-99999'");

                return dataProvider;
            }
        }

        /// <summary>
        /// 银行账户
        /// </summary>
        public class AtypeBaseInfoConfigNew : XwBaseInfoConfigHelper.AtypeBaseInfoConfig
        {
            /// <summary>
            /// base() runs the full AtypeBaseInfoConfig constructor first, so all columns and the
            /// Ac_Items cache filter are inherited and only the key settings change afterwards. The
            /// provider's rows carry an nid column, which KeyId now names; the synthetic row has
            /// nid -99999.
            /// </summary>
            public AtypeBaseInfoConfigNew()
                : base()
            {
                this.KeyId = "nid";
                this.KeyField = "ntypeid";
                this.UseKeyId = true;
            }
        }


        /// <summary>
        /// 银行账户
        /// </summary>
        public class AtypeYhBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// 配置信息
            /// </summary>
            public AtypeYhBaseInfoConfig()
            {
                // Bank-account variant with root layer id length 15 and extra name and pycode
                // columns. Its rows come from Ac_Items filtered by IsBank=1.
                this.KeyId = "ntypeid";
                this.KeyField = "ntypeid";
                this.DisplayName = "银行账户";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 15;
                this.AddDisplayField(XWFieldType.String, "usercode", "银行账户编号", 160);
                this.AddDisplayField(XWFieldType.String, "fullname", "银行账户名称", 260);
                this.AddDisplayField(XWFieldType.String, "name", "银行账户简名", 100);
                this.AddDisplayField(XWFieldType.String, "pycode", "银行账户拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "银行账户备注", 250);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // The fragment carries its own surrounding spaces. Once concatenated, the query
                // ends "where  IsBank=1  and XiWaMaxNumber>=" followed by the version.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseAtypeInfoCacheData(@" IsBank=1 ");

                return dataProvider;
            }
        }

        /// <summary>
        /// 其他收入
        /// </summary>
        public class AtypeSrBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// 配置信息
            /// </summary>
            public AtypeSrBaseInfoConfig()
            {
                // Other-income config. It has the same layout as the bank-account variant and
                // filters its cache rows on TypeName G.
                this.KeyId = "ntypeid";
                this.KeyField = "ntypeid";
                this.DisplayName = "其他收入";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 15;
                this.AddDisplayField(XWFieldType.String, "usercode", "其他收入编号", 160);
                this.AddDisplayField(XWFieldType.String, "fullname", "其他收入名称", 260);
                this.AddDisplayField(XWFieldType.String, "name", "其他收入简名", 100);
                this.AddDisplayField(XWFieldType.String, "pycode", "其他收入拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "其他收入备注", 250);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseAtypeInfoCacheData(@" TypeName='G' ");

                return dataProvider;
            }
        }

        /// <summary>
        /// 其他收入
        /// </summary>
        public class AtypeSrBaseInfoConfigNew : XwBaseInfoConfigHelper.AtypeSrBaseInfoConfig
        {
            /// <summary>
            /// Keeps every column of AtypeSrBaseInfoConfig and switches the key to nid with
            /// UseKeyId, the same pattern as the other New subclasses.
            /// </summary>
            public AtypeSrBaseInfoConfigNew()
                : base()
            {
                this.KeyId = "nid";
                this.KeyField = "ntypeid";
                this.UseKeyId = true;
            }
        }

        /// <summary>
        /// 费用类型
        /// </summary>
        public class AtypeFyBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// 配置信息
            /// </summary>
            public AtypeFyBaseInfoConfig()
            {
                // Expense config filtered on TypeName E, with narrower code and name columns (100
                // and 200) than the other account configs.
                this.KeyId = "ntypeid";
                this.KeyField = "ntypeid";
                this.DisplayName = "费用类型";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 15;
                this.AddDisplayField(XWFieldType.String, "usercode", "费用编号", 100);
                this.AddDisplayField(XWFieldType.String, "fullname", "费用名称", 200);
                this.AddDisplayField(XWFieldType.String, "name", "费用简名", 80);
                this.AddDisplayField(XWFieldType.String, "pycode", "费用拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "费用备注", 250);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseAtypeInfoCacheData(@" TypeName='E' ");

                return dataProvider;
            }
        }

        /// <summary>
        /// 费用类型
        /// </summary>
        public class AtypeFyBaseInfoConfigNew : XwBaseInfoConfigHelper.AtypeFyBaseInfoConfig
        {
            /// <summary>
            /// Keeps the expense columns and filter and switches the key to nid with UseKeyId.
            /// </summary>
            public AtypeFyBaseInfoConfigNew()
                : base()
            {
                this.KeyId = "nid";
                this.KeyField = "ntypeid";
                this.UseKeyId = true;
            }
        }

        /// <summary>
        /// 待摊费用
        /// </summary>
        public class AtypeDtFyBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// 配置信息
            /// </summary>
            public AtypeDtFyBaseInfoConfig()
            {
                // Deferred-expense config. Unlike the other account configs, it filters by an
                // nTypeId prefix rather than TypeName, and it uses root layer id length 10.
                this.KeyId = "ntypeid";
                this.KeyField = "ntypeid";
                this.DisplayName = "待摊费用";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 10;
                this.AddDisplayField(XWFieldType.String, "usercode", "待摊费用编号", 160);
                this.AddDisplayField(XWFieldType.String, "fullname", "待摊费用名称", 260);
                this.AddDisplayField(XWFieldType.String, "name", "待摊费用简名", 80);
                this.AddDisplayField(XWFieldType.String, "pycode", "待摊费用拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "待摊费用备注", 250);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseAtypeInfoCacheData(@" nTypeId LIKE '0000100007%' ");

                return dataProvider;
            }
        }

        /// <summary>
        /// 待摊费用
        /// </summary>
        public class AtypeDtFyBaseInfoConfigNew : XwBaseInfoConfigHelper.AtypeDtFyBaseInfoConfig
        {
            /// <summary>
            /// Keeps the deferred-expense columns and prefix filter and switches the key to nid
            /// with UseKeyId.
            /// </summary>
            public AtypeDtFyBaseInfoConfigNew()
                : base()
            {
                this.KeyId = "nid";
                this.KeyField = "ntypeid";
                this.UseKeyId = true;
            }
        }

        /// <summary>
        /// 固定资产
        /// </summary>
        public class AtypeGdzcBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// 配置信息
            /// </summary>
            public AtypeGdzcBaseInfoConfig()
            {
                // Fixed-asset account config filtered on TypeName F, with root layer id length 15.
                this.KeyId = "ntypeid";
                this.KeyField = "ntypeid";
                this.DisplayName = "固定资产";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 15;
                this.AddDisplayField(XWFieldType.String, "usercode", "固定资产编号", 160);
                this.AddDisplayField(XWFieldType.String, "fullname", "固定资产名称", 260);
                this.AddDisplayField(XWFieldType.String, "name", "固定资产简名", 100);
                this.AddDisplayField(XWFieldType.String, "pycode", "固定资产拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "固定资产备注", 250);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseAtypeInfoCacheData(@" TypeName='F' ");

                return dataProvider;
            }
        }

        /// <summary>
        /// 固定资产
        /// </summary>
        public class AtypeGdzcBaseInfoConfigNew : XwBaseInfoConfigHelper.AtypeGdzcBaseInfoConfig
        {
            /// <summary>
            /// Keeps the fixed-asset account columns and filter and switches the key to nid with
            /// UseKeyId.
            /// </summary>
            public AtypeGdzcBaseInfoConfigNew()
                : base()
            {
                this.KeyId = "nid";
                this.KeyField = "ntypeid";
                this.UseKeyId = true;
            }
        }

        /// <summary>
        /// 资产基本信息配置
        /// </summary>
        public class AssetsBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// 资产基本信息配置
            /// </summary>
            public AssetsBaseInfoConfig()
            {
                // Asset-card config keyed by cardid for both KeyId and KeyField. RootLayerIdLength
                // and LayerGrowthLength are both 1. MaxLayer is not set here, so it keeps the base
                // class value.
                this.KeyId = "cardid";
                this.KeyField = "cardid";
                this.DisplayName = "固定资产";
                this.DisplayField = "fullname";
                this.RootLayerIdLength = 1;
                this.LayerGrowthLength = 1;
                this.AddDisplayField(XWFieldType.String, "usercode", "固定资产编号", 200);
                this.AddDisplayField(XWFieldType.String, "fullname", "固定资产名称", 200);
                this.AddDisplayField(XWFieldType.String, "dtypeusercode", "所属部门编号", 250);
                this.AddDisplayField(XWFieldType.String, "dtypename", "所属部门名称", 250);
                this.AddDisplayField(XWFieldType.DateTime, "inaccountdate", "入账日期", 100);
                this.AddDisplayField(XWFieldType.String, "barcode", "固定资产条码", 100);
                this.AddDisplayField(XWFieldType.String, "categorytype", "资产类别", 100);
                this.AddDisplayField(XWFieldType.String, "location", "存放地点", 250);
                this.AddDisplayField(XWFieldType.String, "conditionfullname", "使用情况", 250);
                this.AddDisplayField(XWFieldType.String, "businesstypename", "增加方式", 250);
                
                
                // The eight account-subject columns are added only when SysData.isuseacsystem is
                // on. CheckIsHaveAllLimit is evaluated before the user test, so its query runs for
                // every user once the flag is on. Trace: user 00001 with no rows takes the first
                // branch, and with a row takes the second. Any other user except 00000 gets the
                // columns only when there are no rows. User 00000 gets them in neither case.
                if (SysData.isuseacsystem) {
                    if (CheckIsHaveAllLimit().Rows.Count == 0 && UserInfo.UserID != "00000")
                    {
                        this.AddDisplayField(XWFieldType.String, "assertusercode", "固定资产科目编号", 260);
                        this.AddDisplayField(XWFieldType.String, "assertfullname", "固定资产科目名称", 260);
                        this.AddDisplayField(XWFieldType.String, "depusercode", "累计折旧科目编号", 260);
                        this.AddDisplayField(XWFieldType.String, "depfullname", "累计折旧科目名称", 260);
                        this.AddDisplayField(XWFieldType.String, "disusercode", "折旧分配科目编号", 260);
                        this.AddDisplayField(XWFieldType.String, "disfullname", "折旧分配科目名称", 260);
                        this.AddDisplayField(XWFieldType.String, "devalueusercode", "减值准备科目编号", 260);
                        this.AddDisplayField(XWFieldType.String, "devaluefullname", "减值准备科目名称", 260);
                    }
                    else if (UserInfo.UserID == "00001")
                    {
                        // Reached when the check returned a row or the user is 00000. Only user
                        // 00001 gets the columns here, with the same list and widths as the first
                        // branch.
                        this.AddDisplayField(XWFieldType.String, "assertusercode", "固定资产科目编号", 260);
                        this.AddDisplayField(XWFieldType.String, "assertfullname", "固定资产科目名称", 260);
                        this.AddDisplayField(XWFieldType.String, "depusercode", "累计折旧科目编号", 260);
                        this.AddDisplayField(XWFieldType.String, "depfullname", "累计折旧科目名称", 260);
                        this.AddDisplayField(XWFieldType.String, "disusercode", "折旧分配科目编号", 260);
                        this.AddDisplayField(XWFieldType.String, "disfullname", "折旧分配科目名称", 260);
                        this.AddDisplayField(XWFieldType.String, "devalueusercode", "减值准备科目编号", 260);
                        this.AddDisplayField(XWFieldType.String, "devaluefullname", "减值准备科目名称", 260);
                    }
                }
            }

            /// <summary>
            /// 加载缓存数据
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // Asset cards cache from the assets type name through the Web_CacheBaseInfo stored
                // procedure.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("assets");
                return dataProvider;
            }
            /// <summary>
            /// 判断用户是否配置全科目1为有/0为无
            /// </summary>
            /// <returns></returns>
            public DataTable CheckIsHaveAllLimit()
            {
                DataTable result = new DataTable();
                using (DbHelper db = AppUtils.CreateDbHelper())
                {
                    // Returns at most one row: a TypeId from F_GetManDetailSType for the user that
                    // is not the single stypeid picked by the inner TOP 1 from Ac_Account_L
                    // (typeid 00000, flag 1). The inner TOP 1 has no ORDER BY, so which stypeid is
                    // excluded is not determined when several match. No rows means the function
                    // returned nothing or only that excluded id. A NULL picked stypeid also yields
                    // no rows, because NOT IN with a NULL member matches nothing.
                    string sql = @"
                               SELECT TOP 1 a.TypeId FROM F_GetManDetailSType(@etypeid) a
                               WHERE a.TypeId NOT IN(SELECT TOP 1 l.stypeid FROM Ac_Account_L l WHERE l.etypeid=@etypeid AND L.typeid='00000' AND l.flag = 1 )
                             ";

                    // The same @etypeid feeds both the function argument and the inner filter. A
                    // null UserID is bound as an empty string.
                    db.AddParameter("@etypeid", UserInfo.UserID ?? string.Empty);
                    result = db.ExecuteSQL(sql);

                }

                return result;
            }
        }

        /// <summary>
        /// 项目基本信息配置
        /// </summary>
        public class AtypeAllBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// Project config keyed by ntypeid for both KeyId and KeyField, with root layer id
            /// length 5.
            /// </summary>
            public AtypeAllBaseInfoConfig()
            {
                this.KeyId = "ntypeid";
                this.KeyField = "ntypeid";
                this.DisplayName = "项目";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "项目编号", 100);
                this.AddDisplayField(XWFieldType.String, "fullname", "项目名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "项目备注", 250);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // The type name passed is " Ac_Items " including its surrounding spaces, and it is
                // sent unchanged as @DbName to Web_CacheBaseInfo.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData(@" Ac_Items ");

                return dataProvider;
            }
        }

        /// <summary>
        /// 项目基本信息配置
        /// </summary>
        public class AtypeAllBaseInfoConfigNew : XWBaseInfoConfig
        {
            /// <summary>
            /// Not derived from AtypeAllBaseInfoConfig. It repeats the key pattern of the New
            /// subclasses (KeyId nid, KeyField ntypeid, UseKeyId on) but shows cusercode and
            /// cfullname and displays by cfullname, over the same Ac_Items type name.
            /// </summary>
            public AtypeAllBaseInfoConfigNew()
            {
                this.KeyId = "nid";
                this.KeyField = "ntypeid";
                this.UseKeyId = true;
                this.DisplayName = "业务项目编号";
                this.DisplayField = "cfullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "cusercode", "业务项目编号", 100);
                this.AddDisplayField(XWFieldType.String, "cfullname", "业务项目名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "业务项目备注", 250);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData(@" Ac_Items ");

                return dataProvider;
            }
        }

        /// <summary>
        /// 维修车型基本信息配置
        /// </summary>
        public class WctypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// Repair vehicle-model config with code, name and pycode columns and root layer id
            /// length 5. It caches from wctype.
            /// </summary>
            public WctypeBaseInfoConfig()
            {
                this.KeyField = "typeid";
                this.DisplayName = "维修车型";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "维修车型编号", 160);
                this.AddDisplayField(XWFieldType.String, "fullname", "维修车型名称", 260);
                this.AddDisplayField(XWFieldType.String, "pycode", "维修车型拼音码", 100);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 加载更新数据
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("wctype");

                return dataProvider;
            }
        }

        /// <summary>
        /// 维修项目基本信息配置
        /// </summary>
        public class WitypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// Repair item config. Maintenance days and mileage are Float columns with the 整数
            /// format, and userdefine1 to userdefine5 are plain string columns captioned 自定义1 to
            /// 自定义5.
            /// </summary>
            public WitypeBaseInfoConfig()
            {
                this.KeyField = "typeid";
                this.DisplayName = "维修项目";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "项目编号", 160);
                this.AddDisplayField(XWFieldType.String, "fullname", "项目名称", 200);
                this.AddDisplayField(XWFieldType.String, "itemtype", "项目类型", 100);
                this.AddDisplayField(XWFieldType.String, "chargemode", "计费方式", 100);
                this.AddDisplayField(XWFieldType.String, "afullname", "车型", 100);
                this.AddDisplayField(XWFieldType.Float, "maintaindays", "保养天数", 100, "整数");
                this.AddDisplayField(XWFieldType.Float, "maintainmileage", "保养里程", 100, "整数");
                this.AddDisplayField(XWFieldType.String, "pycode", "维修项目拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "userdefine1", "自定义1", 100);
                this.AddDisplayField(XWFieldType.String, "userdefine2", "自定义2", 100);
                this.AddDisplayField(XWFieldType.String, "userdefine3", "自定义3", 100);
                this.AddDisplayField(XWFieldType.String, "userdefine4", "自定义4", 100);
                this.AddDisplayField(XWFieldType.String, "userdefine5", "自定义5", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "项目备注", 100);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("witype");

                return dataProvider;
            }
        }

        /// <summary>
        /// 维修车辆基本信息配置
        /// </summary>
        public class WcitypeBaseInfoConfig : XWBaseInfoConfig
        {
            /// <summary>
            /// Repair vehicles are displayed by plate number rather than fullname. The
            /// registration, forced-maintenance, first-maintenance and factory dates are DateTime
            /// columns, and the two maintenance mileages use the 整数 format.
            /// </summary>
            public WcitypeBaseInfoConfig()
            {
                this.KeyField = "typeid";
                this.DisplayName = "维修车辆";
                this.DisplayField = "platenumber";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "platenumber", "车牌号", 150);
                this.AddDisplayField(XWFieldType.String, "afullname", "车型名称", 200);
                this.AddDisplayField(XWFieldType.String, "enginenumber", "发动机号", 150);
                this.AddDisplayField(XWFieldType.String, "framenumber", "车架号", 150);
                this.AddDisplayField(XWFieldType.String, "transmissionnumber", "变速箱号", 150);
                this.AddDisplayField(XWFieldType.String, "vin", "底盘VIN", 150);
                this.AddDisplayField(XWFieldType.String, "color", "外形颜色", 150);
                this.AddDisplayField(XWFieldType.DateTime, "recorddate", "登记日期", 150);
                this.AddDisplayField(XWFieldType.DateTime, "forcemaintaindate", "强保日期", 150);
                this.AddDisplayField(XWFieldType.Float, "forcemaintainmileage", "强保里程", 150,"整数");
                this.AddDisplayField(XWFieldType.DateTime, "firstmaintaindate", "首保日期", 150);
                this.AddDisplayField(XWFieldType.Float, "firstmaintainmileage", "首保里程", 150, "整数");
                this.AddDisplayField(XWFieldType.String, "pycode", "维修车辆拼音码", 100);
                this.AddDisplayField(XWFieldType.String, "comment", "备注", 250);
                this.AddDisplayField(XWFieldType.String, "leavefactorynum", "出厂编号", 150);
                this.AddDisplayField(XWFieldType.DateTime, "leavefactorydate", "出厂日期", 150);
                this.AddDisplayField(XWFieldType.String, "driver", "司机", 150);
                this.AddDisplayField(XWFieldType.String, "drivermobilephone", "司机手机", 150);
                this.AddDisplayField(XWFieldType.String, "cardnumber", "证件号码", 150);
                this.AddDisplayField(XWFieldType.String, "cfullname", "收费标准", 200);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 加载静态数据缓存
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("wcitype");

                return dataProvider;
            }
        }
        /// <summary>
        /// 基本信息缓存数据
        /// </summary>
        public class XWBaseInfoCacheData : IXWBaseInfoCacheDataProvider
        {
            private string typeName;
            /// <summary>
            /// 基本信息缓存数据
            /// </summary>
            /// <param name="typeName">类型名称</param>
            public XWBaseInfoCacheData(string typeName)
            {
                this.typeName = typeName;
            }
            /// <summary>
            /// Returns the rows changed since lastMaxVersion by calling the Web_CacheBaseInfo
            /// stored procedure with the type name and the version; the procedure decides which
            /// rows count as changed. The new HashObjectList is replaced by the procedure result.
            /// When SysData.writebilldatechangelog is on, a log line with the type name, version,
            /// current time and user name is written after the query, so a query that throws leaves
            /// no log entry.
            /// </summary>
            public IHashObjectList GetDelta(int lastMaxVersion)
            {
                IHashObjectList changedData = new HashObjectList();
                using (DbHelper db = AppUtils.CreateDbHelper())
                {
                    db.AddParameter("@DbName", this.typeName);
                    db.AddParameter("@XiWaMaxNumber", lastMaxVersion);
                    changedData = db.ProcedureSelect("Web_CacheBaseInfo");
                }
                if (SysData.writebilldatechangelog)
                {
                    AppUtils.writeLogInfo(string.Format("缓存日志记录->基本信息类型：{0},最大值：{1},更新时间：{2},操作员：{3}", this.typeName, lastMaxVersion,DateTime.Now,UserInfo.UserName));
                }
                return changedData;
            }
        }

        /// <summary>
        /// 基本信息 账户类型缓存数据
        /// </summary>
        public class XWBaseAtypeInfoCacheData : IXWBaseInfoCacheDataProvider
        {
            /// <summary>
            /// The WHERE fragment supplied by the account configs. It is inserted into the query
            /// text exactly as given.
            /// </summary>
            private string addSql;
            /// <summary>
            /// 基本信息缓存数据
            /// </summary>
            /// <param name="addSql">附加查询条件</param>
            public XWBaseAtypeInfoCacheData(string addSql)
            {
                this.addSql = addSql;
            }
            /// <summary>
            /// Returns a 【多账户】 row followed by the Ac_Items rows that match the fragment and have
            /// XiWaMaxNumber at least lastMaxVersion. The synthetic row has nid, typeid and ntypeid
            /// -99999, parid and nparid 00000, sonnum 0 and XiWaMaxNumber 1. It is part of every
            /// result, whatever lastMaxVersion is. For real rows typeid is aliased from nid, so
            /// typeid equals nid throughout.
            /// </summary>
            public IHashObjectList GetDelta(int lastMaxVersion)
            {
                IHashObjectList changedData = new HashObjectList();
                using (DbHelper db = AppUtils.CreateDbHelper())
                {
                    db.AddParameter("@addSql", addSql);
                    // UNION ALL takes column names from the first SELECT, so both parts list the
                    // same twelve columns in the same order. Trace: addSql " TypeName='E' " and
                    // lastMaxVersion 120 end the text with "where  TypeName='E'  and
                    // XiWaMaxNumber>=120".
                    changedData = db.Select(@"select '-99999' as nid, '-99999' as typeid,0 as sonnum,'00000' as parid,'【多账户】' as usercode,'【多账户】' as fullname,'' as name,'dzhsfk' as pycode,'' as comment,1 as XiWaMaxNumber,'-99999' as ntypeid,'00000' as nparid
                                                 union all select nid, nid as typeid,sonnum,parid,usercode,fullname,name,pycode,comment,XiWaMaxNumber,ntypeid,nparid from Ac_Items where " + addSql + " and XiWaMaxNumber>=" + lastMaxVersion);
                }

                return changedData;
            }
        }

        /// <summary>
        /// 自定义基础资料缩显示的配置信息
        /// </summary>
        public class XWBaseTypeInfoCacheData : IXWBaseInfoCacheDataProvider
        {
            /// <summary>
            /// The category name that selects one of the SQL templates in GetDelta.
            /// </summary>
            private string typeName = string.Empty;
            /// <summary>
            /// 自定义基础资料缩显示的配置信息
            /// </summary>
            /// <param name="typeName">类型名称</param>
            public XWBaseTypeInfoCacheData(string typeName)
            {
                this.typeName = typeName;
            }
            /// <summary>
            /// Builds SQL over Ac_Items scoped to the user's permissions for one accounting
            /// category and returns the rows at or above lastMaxVersion. Each branch is a UNION ALL
            /// of parts gated by EXISTS on the user's LoginUser row. Parts that test a Manger*
            /// column for '0000' select category rows by nTypeId prefix. Parts that test the same
            /// column for '-99999' join the user's AType_l entries, where flag 0 matches one
            /// nTypeId exactly and flag 1 matches every nTypeId that starts with it.
            /// </summary>
            public IHashObjectList GetDelta(int lastMaxVersion)
            {
                 IHashObjectList changedData = new HashObjectList();

                 string sql = string.Empty;
                // addSql affects only the TypeName F part of assetstype. Assets 1 turns it into "
                // and 1=2 ", which removes that part's rows. Any other value requires
                // MangerCpaital '0000' for the user.
                string addSql = SysData.Assets == 1 ? " and 1=2 " : " and EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId =@etypeid AND MangerCpaital = '0000') ";
                // When SysData.Assets is not 0, addSql1 and addSql2 wrap the assetstype and
                // gxassets unions in an outer SELECT ... FROM ( ... ) a WHERE with extra
                // exclusions. With Assets 0 both are single spaces and the union stands alone.
                // Trace: Assets 2 gives the MangerCpaital test and the wrapper, Assets 0 gives the
                // MangerCpaital test without the wrapper, and Assets 1 gives 1=2 with the wrapper.
                string addSql1 = SysData.Assets == 0 ? " " : @"	SELECT  typeid,nTypeId ,parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber FROM  ( ";
                // The wrapper drops UserCode 1132 only when AppUtils.productName is V3; otherwise
                // addSql_v3 is a single space.
                string addSql_v3 = AppUtils.productName=="V3" ? " and a.UserCode<>'1132' " : " ";
                // The wrapper excludes typeid 46 and 26 and user codes SYC-1602 and SYC-1601. It
                // reads typeid, nTypeId and parid from the derived table. This works because UNION
                // ALL names columns after the first SELECT, where parid is aliased, even though
                // later parts leave nParId unaliased.
                string addSql2 = SysData.Assets == 0 ? " " : @") a  WHERE  1=1  "+ addSql_v3 + " AND a.typeid <>'46'  AND a.typeid <>'26'  AND UserCode<>'SYC-1602'   AND UserCode<>'SYC-1601'  ";
                // Income has four parts over TypeName G. MangerIncome '0000' takes one prefix set,
                // less user codes 5103, 5101 and 032, and MangerRevenue '0000' takes another, less
                // 5102. The AType_l parts serve MangerIncome '-99999' with L.Type 2 and
                // MangerRevenue '-99999' with L.Type 6. Both '0000' parts accept the 00003 prefix,
                // and UNION ALL keeps duplicates, so one row can appear twice.
                if (this.typeName == "incometype") {
                    // lastMaxVersion is an int concatenated into each part's version test; for
                    // example, 120 gives "XiWaMaxNumber>=120".
                    sql = " SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber  FROM dbo.Ac_Items  WHERE "
                            + " 	EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid AND MangerIncome = '0000') AND TypeName='G' "
                            + " AND nTypeId <> '00000' AND (nTypeId LIKE '00003%' OR nTypeId LIKE '0000300003%' OR nParId = '00003' OR nParId LIKE '0000300003') "
                            + " AND UserCode NOT IN ('5103','5101','032') and XiWaMaxNumber>=" + lastMaxVersion
                            + " UNION ALL "
                            + " SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber  FROM dbo.Ac_Items  WHERE "
                            + " 	EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid AND MangerRevenue = '0000') "
                            + " AND TypeName='G' AND nTypeId <> '00000' AND (nTypeId LIKE '00003%' OR nTypeId LIKE '0000300002%' OR nTypeId LIKE '0000300001%' OR nParId='00003' OR nTypeId LIKE '0000300004%'  OR nParId LIKE '0000300002%') "
                            + " AND UserCode NOT IN ('5102') and XiWaMaxNumber>=" + lastMaxVersion
                            + " UNION ALL "
                            + " SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber   FROM "
                            + "	dbo.Ac_Items  A  INNER JOIN  AType_l L ON ( (L.flag=0 AND a.nTypeId=L.typeid) OR (L.Flag=1 AND a.nTypeId LIKE L.TypeId + '%'))  WHERE"
                            + "	EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId =@etypeid AND MangerIncome = '-99999') "
                            + " AND l.etypeid=@etypeid AND a.TypeName='G' AND L.Type='2' and a.XiWaMaxNumber>=" + lastMaxVersion
                            + " UNION ALL "
                            + " SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber  FROM "
                            + "	dbo.Ac_Items  A  INNER JOIN  AType_l L ON ( (L.flag=0 AND a.nTypeId=L.typeid) OR (L.Flag=1 AND a.nTypeId LIKE L.TypeId + '%')) WHERE"
                            + "	EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid AND MangerRevenue = '-99999') AND l.etypeid=@etypeid AND a.TypeName='G' AND L.Type='6' and a.XiWaMaxNumber>=" + lastMaxVersion;
                } else if (this.typeName == "expensetype")
                {
                    // Expense has TypeName E parts gated by MangerExpense and MangerPay. The
                    // '0000' forms use nTypeId prefixes and exclude user codes 042, 0404 and 5401,
                    // or 043. The '-99999' forms join AType_l with L.type 1 or 7 and keep only
                    // nTypeId under 00004. Patterns written without a % wildcard, such as
                    // '0000400001', match only that exact value.
                    sql = @" SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber  FROM 
	                        dbo.Ac_Items  WHERE  EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid AND MangerExpense = '0000') AND TypeName='E' AND nTypeId <> '00000' AND (nTypeId LIKE '00004%' OR nTypeId LIKE '0000400003%' OR nParId='00004' OR nParId LIKE '0000400003%')  AND UserCode NOT IN ('042','0404','5401') and XiWaMaxNumber>=" + lastMaxVersion + @"
                            UNION ALL 
                            SELECT  nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber FROM 
	                        dbo.Ac_Items  WHERE 
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid AND MangerPay = '0000') AND TypeName='E' AND nTypeId <> '00000' AND (nTypeId LIKE '00004%' OR nTypeId LIKE '0000400002%' OR nTypeId LIKE '0000400001' OR nTypeId LIKE '0000400004' OR nParId='00004' OR nParId LIKE '0000400002%')  AND UserCode NOT IN ('043') and XiWaMaxNumber>=" + lastMaxVersion + @"
                            UNION ALL 
                            SELECT  nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber FROM 
	                        dbo.Ac_Items  A  INNER JOIN  AType_l L ON ( (L.flag=0 AND a.nTypeId=L.typeid) OR (L.Flag=1 AND a.nTypeId LIKE L.TypeId + '%')) WHERE
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid AND MangerExpense = '-99999') AND a.TypeName='E' AND L.etypeid =@etypeid AND L.type = '1' AND A.nTypeId LIKE '00004%' and a.XiWaMaxNumber>=" + lastMaxVersion + @"
                            UNION ALL 
                            SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber  FROM 
	                        dbo.Ac_Items  A  INNER JOIN  AType_l L ON ( (L.flag=0 AND a.nTypeId=L.typeid) OR (L.Flag=1 AND a.nTypeId LIKE L.TypeId + '%')) WHERE
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid AND MangerPay = '-99999') AND a.TypeName='E' AND L.etypeid =@etypeid AND L.type='7' AND A.nTypeId LIKE '00004%' and a.XiWaMaxNumber>=" + lastMaxVersion;
                } else if (this.typeName == "indebttype") 
                {
                    // Liabilities are TypeName L rows under 00002, taken either through
                    // MangerLiabilities '0000' or, for '-99999', through the user's AType_l
                    // entries of type 5.
                    sql = @" SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber    FROM 
	                        dbo.Ac_Items   WHERE 
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid AND MangerLiabilities = '0000')  AND TypeName='L' AND nTypeId <> '00000' AND nTypeId LIKE '00002%'  and XiWaMaxNumber>=" + lastMaxVersion + @"
                            UNION ALL 
                            SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber    FROM 
	                        dbo.Ac_Items  A   INNER JOIN  AType_l L ON ( (L.flag=0 AND a.nTypeId=L.typeid) OR (L.Flag=1 AND a.nTypeId LIKE L.TypeId + '%'))  WHERE 
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid AND MangerLiabilities = '-99999')  AND a.TypeName='L' AND L.Type = '5' AND etypeid=@etypeid and XiWaMaxNumber>=" + lastMaxVersion;
                } else if (this.typeName == "assetstype") {
                    // Assets has six parts. It covers other capital (TypeName C,
                    // MangerOtherCpaital), accounts (TypeName B, MangerATypeID) and fixed assets
                    // (TypeName F, gated by addSql). The '-99999' AType_l parts use L.type 3, 0
                    // and 4. The whole union sits between addSql1 and addSql2, so the Assets and
                    // product settings above decide whether it is wrapped.
                    sql = addSql1 
                            + " SELECT  nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber  FROM " 
                            + "	dbo.Ac_Items   WHERE " 
                            + "	EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid" 
                            + "  AND MangerOtherCpaital = '0000') AND TypeName ='C' AND nTypeId <> '00000'  AND (nTypeId ='00001' OR nTypeId LIKE '00001%') and XiWaMaxNumber>=" + lastMaxVersion  + @"  
                            UNION ALL 
                            SELECT   nId as typeid ,nTypeId ,nParId ,SonNum,UserCode ,FullName ,PyCode ,XiWaMaxNumber  FROM " 
                            + @"	dbo.Ac_Items   WHERE 
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid AND MangerATypeID  = '0000') AND TypeName ='B'AND nTypeId <> '00000' AND nTypeId LIKE '00001%' and XiWaMaxNumber>=" + lastMaxVersion + @" 
                            UNION ALL 
                            SELECT   nId typeid,nTypeId ,nParId ,SonNum ,UserCode ,FullName ,PyCode ,XiWaMaxNumber  FROM " 
                            + @"	dbo.Ac_Items   WHERE 
	                        TypeName ='F' AND nTypeId <> '00000'  AND nTypeId LIKE '0000100002%' "+ addSql + @" and XiWaMaxNumber>=" + lastMaxVersion + @" 
                            UNION ALL 
                            SELECT  nId typeid,nTypeId ,nParId ,SonNum,UserCode ,FullName ,PyCode ,XiWaMaxNumber   FROM 
	                        dbo.Ac_Items  A   INNER JOIN  AType_l L ON ( (L.flag=0 AND a.nTypeId=L.typeid) OR (L.Flag=1 AND a.nTypeId LIKE L.TypeId + '%')) WHERE
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid AND MangerCpaital = '-99999') AND l.etypeid=@etypeid AND TypeName='F' AND L.type='3' and XiWaMaxNumber>=" + lastMaxVersion + @"  
                            UNION ALL 
                            SELECT  nId typeid,nTypeId ,nParId ,SonNum ,UserCode ,FullName ,PyCode ,XiWaMaxNumber   FROM 
	                        dbo.Ac_Items  A   INNER JOIN  AType_l L ON ( (L.flag=0 AND a.nTypeId=L.typeid) OR (L.Flag=1 AND a.nTypeId LIKE L.TypeId + '%')) WHERE
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid AND MangerATypeID  = '-99999') AND l.etypeid=@etypeid AND TypeName='B' AND  L.type='0' and XiWaMaxNumber>=" + lastMaxVersion + @" 
                            UNION ALL 
                            SELECT   nId typeid,nTypeId ,nParId ,SonNum,UserCode ,FullName ,PyCode ,XiWaMaxNumber   FROM 
	                        dbo.Ac_Items  A   INNER JOIN  AType_l L ON ( (L.flag=0 AND a.nTypeId=L.typeid) OR (L.Flag=1 AND a.nTypeId LIKE L.TypeId + '%')) WHERE
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid AND MangerOtherCpaital = '-99999') AND l.etypeid=@etypeid AND TypeName='C' AND L.type='4' and XiWaMaxNumber>=" + lastMaxVersion + addSql2;
                } else if (this.typeName == "gxassets")
                {
                    // Governed other assets returns the TypeName C rows under 00001 when
                    // MangerOtherCpaital is '0000'. For '-99999' it returns every TypeName C row
                    // reachable through the user's AType_l entries of any type. The union is
                    // wrapped like assetstype.
                    sql = addSql1 
                        + @" SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber FROM 
	                        dbo.Ac_Items   WHERE EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId =  @etypeid" 
                            + " AND MangerOtherCpaital = '0000')  AND TypeName ='C' AND nTypeId <> '00000' AND nTypeId LIKE '00001%' and XiWaMaxNumber>=" + lastMaxVersion + @" 
                            UNION ALL 
                            SELECT  nId typeid,nTypeId ,nParId ,SonNum,UserCode ,FullName ,PyCode ,XiWaMaxNumber  FROM 
	                        dbo.Ac_Items  A   INNER JOIN  AType_l L ON ( (L.flag=0 AND a.nTypeId=L.typeid) OR (L.Flag=1 AND a.nTypeId LIKE L.TypeId + '%'))  WHERE
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId =@etypeid  AND MangerOtherCpaital = '-99999')" 
                            + " AND TypeName ='C' AND etypeid=@etypeid and a.XiWaMaxNumber>=" + lastMaxVersion + addSql2; 
                } else if (this.typeName == "gxindebt")
                {
                    // Governed liabilities uses the same two parts as indebttype, with the second
                    // part's version test qualified by the alias a.
                    sql = @" SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber   FROM 
	                        dbo.Ac_Items   WHERE EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid" 
                            + "  AND MangerLiabilities = '0000')  AND TypeName='L' AND nTypeId <> '00000' AND nTypeId LIKE '00002%' and XiWaMaxNumber>=" + lastMaxVersion 
                            + @" UNION ALL 
                            SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber    FROM 
	                        dbo.Ac_Items  A   INNER JOIN  AType_l L ON ( (L.flag=0 AND a.nTypeId=L.typeid) OR (L.Flag=1 AND a.nTypeId LIKE L.TypeId + '%'))  WHERE
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId =@etypeid  AND MangerLiabilities = '-99999')  AND a.TypeName='L' AND L.Type = '5' AND etypeid=@etypeid and a.XiWaMaxNumber>=" + lastMaxVersion;
                } else if (this.typeName == "gxexpense") {
                    // Governed expenses returns MangerPay '0000' rows that match the expense
                    // prefixes but lie outside 0000400003. For '-99999' it returns the TypeName E
                    // rows reached through AType_l type 7.
                    sql = @" SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber   FROM 
	                        dbo.Ac_Items   WHERE EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId =@etypeid AND MangerPay = '0000')  AND (nTypeId LIKE '00004%' OR nTypeId LIKE '0000400002%' OR nTypeId LIKE '0000400001' OR nTypeId LIKE '0000400004')  AND ntypeid NOT LIKE '0000400003%'and XiWaMaxNumber>=" + lastMaxVersion + @"
                            UNION ALL 
                            SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber    FROM 
	                        dbo.Ac_Items  A   INNER JOIN  AType_l L ON ( (L.flag=0 AND a.nTypeId=L.typeid) OR (L.Flag=1 AND a.nTypeId LIKE L.TypeId + '%'))  WHERE
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId =@etypeid  AND MangerPay = '-99999')  AND a.TypeName='E' AND etypeid=@etypeid AND l.type='7' and a.XiWaMaxNumber>=" + lastMaxVersion;
                } else if (this.typeName == "gxincome")
                {
                    // Governed income returns MangerRevenue '0000' rows that match the revenue
                    // prefixes, lie outside 0000300003 and lack user code 5102. For '-99999' it
                    // returns TypeName G rows whose nParId is not 00000, reached through AType_l
                    // type 6.
                    sql = @" SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber   FROM 
	                        dbo.Ac_Items   WHERE EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid  AND MangerRevenue = '0000')  AND (nTypeId LIKE '00003%' OR nTypeId LIKE '0000300002%' OR nTypeId LIKE '0000300001%'  OR nTypeId LIKE '0000300004%'  OR nParId LIKE '0000300002%' )  AND UserCode NOT IN ('5102') AND ntypeid NOT LIKE '0000300003%' and XiWaMaxNumber>=" + lastMaxVersion + @"
                            UNION ALL 
                            SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber  FROM 
	                        dbo.Ac_Items  A   INNER JOIN  AType_l L ON ( (L.flag=0 AND a.nTypeId=L.typeid) OR (L.Flag=1 AND a.nTypeId LIKE L.TypeId + '%'))  WHERE
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId =@etypeid  AND MangerRevenue = '-99999')  AND nParId<>'00000' AND a.TypeName='G' AND etypeid=@etypeid  AND L.Type = '6' and a.XiWaMaxNumber>=" + lastMaxVersion;
                } else if (this.typeName == "rmownerequity")
                {
                    // Owner's equity returns TypeName A rows under 00005 for MangerOwnerEquity
                    // '0000'. For '-99999' it returns TypeName A rows with nParId other than
                    // 00000, reached through AType_l type 8.
                    sql = @" SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber   FROM 
	                        dbo.Ac_Items   WHERE EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId = @etypeid  AND MangerOwnerEquity = '0000')  AND TypeName='A' AND nTypeId <> '00000' AND nTypeId LIKE '00005%' and XiWaMaxNumber>=" + lastMaxVersion + @"
                            UNION ALL 
                            SELECT nid  as typeid ,nTypeId ,nParId as parid ,SonNum  ,UserCode ,FullName ,PyCode ,XiWaMaxNumber  FROM 
	                        dbo.Ac_Items  A   INNER JOIN  AType_l L ON ( (L.flag=0 AND a.nTypeId=L.typeid) OR (L.Flag=1 AND a.nTypeId LIKE L.TypeId + '%'))  WHERE
	                        EXISTS(SELECT TOP 1 1 FROM LoginUser WHERE ETypeId =@etypeid  AND MangerOwnerEquity = '-99999')  AND nParId<>'00000' AND a.TypeName='A' AND etypeid=@etypeid  AND L.Type = '8' and a.XiWaMaxNumber>=" + lastMaxVersion;
                }
                // A typeName not matched above leaves sql empty, and the empty text is still
                // passed to Select. @etypeid is bound once here and serves every EXISTS and
                // AType_l test in the chosen text. A null UserID is bound as an empty string.
                using (DbHelper db = AppUtils.CreateDbHelper())
                {
                    db.AddParameter("@etypeid", UserInfo.UserID ?? string.Empty);
                    changedData = db.Select(sql);
                }
                return changedData;
            }
        }

        /// <summary>
        /// POS资料缓存
        /// </summary>
        public class PosBaseInfoConfig : XWBaseInfoConfig
        {
            public PosBaseInfoConfig()
            {
                // POS config keyed by posid. Like the warehouse config it sets
                // BaseInfoMaxVersionField, and it registers no sonnum fixed field.
                this.KeyField = "posid";
                this.DisplayName = "POS";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "pos编号", 100);
                this.AddDisplayField(XWFieldType.String, "fullname", "pos名称", 200);
                this.BaseInfoMaxVersionField = "xiwamaxnumber";
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // POS rows cache from the posinfo type name through the stored procedure.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("posinfo");

                return dataProvider;
            }
        }

        /// <summary>
        /// 科目缓存信息
        /// </summary>
        public class AcAcccountCacheData : XWBaseInfoConfig
        {
            /// <summary>
            /// 科目缓存信息
            /// </summary>
            public AcAcccountCacheData()
            {
                // Accounting subject config with KeyId keyid and UseKeyId on, while KeyField stays
                // typeid.
                this.KeyId = "keyid";
                this.UseKeyId = true;
                this.KeyField = "typeid";
                this.DisplayName = "会计科目";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                // The branch column is added, in first place, only when AppUtils.productName is
                // A8. The name is read once, at construction.
                if (AppUtils.productName == "A8")
                    this.AddDisplayField(XWFieldType.String, "sfullname", "(科目)分支机构", 200);
                this.AddDisplayField(XWFieldType.String, "usercode", "科目编号", 200);
                this.AddDisplayField(XWFieldType.String, "fullname", "科目名称", 200);
                this.AddDisplayField(XWFieldType.String, "name", "科目简名", 200);
                this.AddDisplayField(XWFieldType.String, "PyCode", "科目拼音码", 200);
                this.AddDisplayField(XWFieldType.String, "fdc", "余额方向", 200);
                this.AddDisplayField(XWFieldType.String, "cid", "外币核算", 200);
                this.AddDisplayField(XWFieldType.String, "moneytype", "资金类型", 200);
                this.AddDisplayField(XWFieldType.String, "assistcheckitem", "(科目)辅助核算", 200);
                this.AddFixedCacheField("sonnum");
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // Accounting subjects cache from the acaccount type name through the stored
                // procedure.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("acaccount");
                return dataProvider;
            }
        }

        /// <summary>
        /// 货位缓存数据
        /// </summary>
        public class CargoTypeCacheData : XWBaseInfoConfig
        {
            /// <summary>
            /// 货位缓存数据
            /// </summary>
            public CargoTypeCacheData()
            {
                // Cargo location config keyed by cargoid with root layer id length 1. It has only
                // code, name and comment columns and caches from cargotype.
                this.KeyField = "cargoid";
                this.DisplayName = "货位";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 1;
                this.AddDisplayField(XWFieldType.String, "usercode", "货位编号", 200);
                this.AddDisplayField(XWFieldType.String, "fullname", "货位名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "备注", 200);
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("cargotype");

                return dataProvider;
            }
        }

        /// <summary>
        /// 出纳银行缓存信息
        /// </summary>
        public class BankTypeCacheData : XWBaseInfoConfig
        {
            /// <summary>
            /// 出纳银行缓存信息
            /// </summary>
            public BankTypeCacheData()
            {
                // Cashier bank config keyed by typeid with root layer id length 1. It caches from
                // banktype through the stored procedure.
                this.KeyField = "typeid";
                this.DisplayName = "出纳银行";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 1;
                this.AddDisplayField(XWFieldType.String, "usercode", "银行编号", 200);
                this.AddDisplayField(XWFieldType.String, "fullname", "银行名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "备注", 200);
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("banktype");
                return dataProvider;
            }
        }

        /// <summary>
        /// 支出类别缓存信息
        /// </summary>
        public class ExpenseTypeCacheData : XWBaseInfoConfig
        {
            /// <summary>
            /// 支出类别缓存信息
            /// </summary>
            public ExpenseTypeCacheData()
            {
                // The category configs from here on differ mainly in caption and in the category
                // name handed to XWBaseTypeInfoCacheData. That name picks the SQL template and
                // must equal one of the names tested in its GetDelta.
                this.KeyField = "typeid";
                this.DisplayName = "支出";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "支出编号", 200);
                this.AddDisplayField(XWFieldType.String, "fullname", "支出名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "备注", 200);
            }
            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // expensetype selects the template gated by MangerExpense and MangerPay.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseTypeInfoCacheData("expensetype");

                return dataProvider;
            }
        }

        /// <summary>
        /// 收入类别缓存信息
        /// </summary>
        public class IncomeTypeCacheData : XWBaseInfoConfig
        {
            /// <summary>
            /// 收入类别缓存信息
            /// </summary>
            public IncomeTypeCacheData()
            {
                this.KeyField = "typeid";
                this.DisplayName = "收入";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "收入编号", 200);
                this.AddDisplayField(XWFieldType.String, "fullname", "收入名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "备注", 200);
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // incometype selects the four-part template gated by MangerIncome and
                // MangerRevenue.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseTypeInfoCacheData("incometype");

                return dataProvider;
            }
        }

        /// <summary>
        /// 负债类别缓存信息
        /// </summary>
        public class IndebtTypeCacheData : XWBaseInfoConfig
        {
            /// <summary>
            /// 负债类别缓存信息
            /// </summary>
            public IndebtTypeCacheData()
            {
                this.KeyField = "typeid";
                this.DisplayName = "负债";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "负债编号", 200);
                this.AddDisplayField(XWFieldType.String, "fullname", "负债名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "备注", 200);
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // indebttype selects the two-part liabilities template gated by MangerLiabilities.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseTypeInfoCacheData("indebttype");
                return dataProvider;
            }
        }

        /// <summary>
        /// 资产类别缓存信息
        /// </summary>
        public class AssetsTypeCacheData : XWBaseInfoConfig
        {
            /// <summary>
            /// 资产类别缓存信息
            /// </summary>
            public AssetsTypeCacheData()
            {
                this.KeyField = "typeid";
                this.DisplayName = "资产";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "资产编号", 200);
                this.AddDisplayField(XWFieldType.String, "fullname", "资产名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "备注", 200);
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // assetstype selects the six-part template that SysData.Assets and the product
                // name can wrap and filter.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseTypeInfoCacheData("assetstype");
                return dataProvider;
            }
        }

        /// <summary>
        /// 管辖其他资产类别缓存信息
        /// </summary>
        public class GxAssetsCacheData : XWBaseInfoConfig
        {
            /// <summary>
            /// 管辖其他资产类别缓存信息
            /// </summary>
            public GxAssetsCacheData()
            {
                this.KeyField = "typeid";
                this.DisplayName = "管辖其他资产";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "管辖其他资产编号", 200);
                this.AddDisplayField(XWFieldType.String, "fullname", "管辖其他资产名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "备注", 200);
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // gxassets selects the governed other-assets template, which is wrapped in the
                // same way as assetstype.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseTypeInfoCacheData("gxassets");

                return dataProvider;
            }
        }

        /// <summary>
        /// 管辖负债类别缓存信息
        /// </summary>
        public class GxIndebtCacheData : XWBaseInfoConfig
        {
            /// <summary>
            /// 管辖负债类别缓存信息
            /// </summary>
            public GxIndebtCacheData()
            {
                this.KeyField = "typeid";
                this.DisplayName = "管辖负债";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "管辖负债编号", 200);
                this.AddDisplayField(XWFieldType.String, "fullname", "管辖负债名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "备注", 200);
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // gxindebt selects the governed liabilities template.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseTypeInfoCacheData("gxindebt");
                return dataProvider;
            }
        }

        /// <summary>
        /// 管辖收入类别缓存信息
        /// </summary>
        public class GxIncomeCacheData : XWBaseInfoConfig
        {
            /// <summary>
            /// 管辖收入类别缓存信息
            /// </summary>
            public GxIncomeCacheData()
            {
                this.KeyField = "typeid";
                this.DisplayName = "管辖收入";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "管辖收入编号", 200);
                this.AddDisplayField(XWFieldType.String, "fullname", "管辖收入名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "备注", 200);
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // gxincome selects the governed income template gated by MangerRevenue.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseTypeInfoCacheData("gxincome");

                return dataProvider;
            }
        }

        /// <summary>
        /// 管辖支出类别缓存信息
        /// </summary>
        public class GxExpenseCacheData : XWBaseInfoConfig
        {
            /// <summary>
            /// 管辖支出类别缓存信息
            /// </summary>
            public GxExpenseCacheData()
            {
                this.KeyField = "typeid";
                this.DisplayName = "管辖支出";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "管辖支出编号", 200);
                this.AddDisplayField(XWFieldType.String, "fullname", "管辖支出名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "备注", 200);
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // gxexpense selects the governed expense template gated by MangerPay.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseTypeInfoCacheData("gxexpense");

                return dataProvider;
            }
        }

        /// <summary>
        /// 所有者权益类别缓存信息
        /// </summary>
        public class OwnerEquityCacheData : XWBaseInfoConfig
        {
            /// <summary>
            /// 所有者权益类别缓存信息
            /// </summary>
            public OwnerEquityCacheData()
            {
                this.KeyField = "typeid";
                this.DisplayName = "所有者权益";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "所有者权益编号", 100);
                this.AddDisplayField(XWFieldType.String, "fullname", "所有者权益名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "备注", 200);
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // The category name rmownerequity differs from the class name. It must stay in
                // step with the name tested in XWBaseTypeInfoCacheData.GetDelta.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseTypeInfoCacheData("rmownerequity");
                return dataProvider;
            }
        }

        /// <summary>
        /// 存货类型缓存信息
        /// </summary>
        public class InventoryTypeCacheData : XWBaseInfoConfig
        {
            /// <summary>
            /// 存货类型缓存信息
            /// </summary>
            public InventoryTypeCacheData()
            {
                // Inventory types are keyed by nid rather than typeid. Unlike the other category
                // configs, they cache through the stored procedure.
                this.KeyField = "nid";
                this.DisplayName = "存货类型";
                this.DisplayField = "fullname";
                this.MaxLayer = 10;
                this.RootLayerIdLength = 5;
                this.AddDisplayField(XWFieldType.String, "usercode", "存货类型编号", 100);
                this.AddDisplayField(XWFieldType.String, "fullname", "存货类型名称", 200);
                this.AddDisplayField(XWFieldType.String, "comment", "备注", 200);
            }

            /// <summary>
            /// 静态数据更新对象
            /// </summary>
            /// <returns></returns>
            public override IXWBaseInfoCacheDataProvider GetCacheDataProvider()
            {
                // The type name Base_InventoryType is sent as @DbName unchanged.
                IXWBaseInfoCacheDataProvider dataProvider = new XWBaseInfoCacheData("Base_InventoryType");
                return dataProvider;
            }
        }

        /// <summary>
        /// Stores the digit count and number format for a named number type in the numberconfig
        /// table. LoadInfo reads the row for a typename and SaveInfo replaces it.
        /// </summary>
        public class NumberTypeConfigStoreProvider : IXWNumberTypeConfigStoreProvider
        {
            public NumberTypeConfigStoreProvider()
            {
            }

            /// <summary>
            /// Returns null when no numberconfig row has this typename. Otherwise both values are
            /// converted through ToString and int.Parse, so a NULL or non-numeric value throws
            /// FormatException. C# casts any int to XWNumberFormat, including numbers with no named
            /// member.
            /// </summary>
            public XWNumberTypeStoreInfo LoadInfo(string typeName)
            {
                using (DbHelper db = AppUtils.CreateDbHelper())
                {
                    // A null typeName is bound as an empty string, so it reads the row stored
                    // under an empty name. SaveInfo writes a null name to that same row.
                    db.AddParameter("@typename", typeName ?? string.Empty);
                    // If several rows share the typename, the first row returned is used. The
                    // query has no ORDER BY, so the database decides which row that is.
                    var item = db.SelectFirstRow("select * from numberconfig where typename =@typename ");
                    if (item == null)
                    {
                        return null;
                    }

                    // Example: digits "4" and numberformat "1" give Digits 4 and NumberFormat
                    // (XWNumberFormat)1.
                    return new XWNumberTypeStoreInfo() { Digits = int.Parse(item["digits"].ToString()), NumberFormat = (XWNumberFormat)int.Parse(item["numberformat"].ToString()) };
                }
            }

            /// <summary>
            /// Replaces the row for typeName by deleting and then inserting in one command batch,
            /// so each call leaves one row for that name. A null info throws when info.Digits is
            /// read, before any SQL is sent.
            /// </summary>
            public void SaveInfo(string typeName, XWNumberTypeStoreInfo info)
            {
                using (DbHelper db = AppUtils.CreateDbHelper())
                {
                    db.AddParameter("@typename", typeName ?? string.Empty);
                    // The insert lists no columns, so numberconfig's column order must be
                    // typename, digits, numberformat. Digits and the format are written into the
                    // text as integers while typename stays a parameter. Example: Digits 4 and
                    // format value 2 produce values(@typename,4,2).
                    db.ExecuteNonQuerySQL(string.Format(@"delete from numberconfig where typename = @typename;
                        insert into numberconfig values(@typename,{0},{1}) ", info.Digits.ToString(), (int)info.NumberFormat));
                }
            }
        }
    }
}
