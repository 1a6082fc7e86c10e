/*
 * Builds a comma-separated list of field names for the kind of record table named by the caller,
 * collecting each field whose Limit switch for that table is false. The one static method starts
 * the list with typeid and lowers the table name. The matching switch case then appends one name
 * per false flag. The employee and stock cases also read product name, version, SysData and
 * UserConfig settings. Flags are read on every call and nothing is kept between calls, so the list
 * follows the settings at that moment, and unrecognized table names return typeid alone.
 */
using System;
using System.Xml.Serialization;

namespace CarpaServer
{
    /// <summary>
    /// 获取业务范围的相关信息设置
    /// </summary>
    public static class XwBaseInfoConfigUtils
    {
        /// <summary>
        /// Returns the field list for dbName. Matching ignores case because the name is lowered
        /// first, so PType_QP and ptype_qp give the same result. A null dbName throws
        /// NullReferenceException at ToLower before any flag is read. Each name is appended with a
        /// leading comma, so the result never ends in a comma and holds no spaces. For example, the
        /// result is typeid,name,comment when only the ptype_qp name and comment switches are off.
        /// </summary>
        public static String GetUserDisallowFields(String dbName)
        {
            // Version codes used only by the employee case. Any CruVer value found as a substring
            // of this text adds tichengrate, so a partial code that occurs inside this text also
            // matches.
            String expansionField = "A8_Jc,V3_Jc,V3_Sp,V3_Net,Qp_Pj,Qp_2s,Qp_Mr,Qp_3s,Qp_4s";
            // Seed of the result: every branch, including default, keeps typeid as the first entry
            // and only appends after it.
            String commonField = "typeid";

            // One case per table name. Each case is an independent run of if statements, so every
            // false flag adds its field, and the order of the result follows the order of the
            // statements rather than which flags are set.
            switch (dbName.ToLower())
            {
                // Product table: most plain fields depend on a single query flag each.
                case "ptype_qp":
                    if (!Limit.LIMIT_NAME_QUERY) commonField += ",name";
                    if (!Limit.LIMIT_PTYPE_ENTRYCODE_QUERY) commonField += ",entrycode";
                    if (!Limit.LIMIT_PTYPE_STANDARD_QUERY) commonField += ",standard";
                    if (!Limit.LIMIT_PTYPE_TYPE_QUERY) commonField += ",type";
                    if (!Limit.LIMIT_PTYPE_AREA_QUERY) commonField += ",area";
                    if (!Limit.LIMIT_PTYPE_USEFULLIFEDAY_QUERY) commonField += ",usefullifeday";
                    if (!Limit.LIMIT_PTYPE_UNITONE_QUERY) commonField += ",unit1";
                    if (!Limit.LIMIT_PTYPE_UNITTWO_QUERY) commonField += ",unit2";
                    if (!Limit.LIMIT_PTYPE_UNITRATE1_QUERY) commonField += ",unitrate1";
                    if (!Limit.LIMIT_PTYPE_PYCODE_QUERY) commonField += ",pycode";
                    if (!Limit.LIMIT_PTYPE_COMMENT_QUERY) commonField += ",comment";
                    // multentrycode is tied to the same entrycode flag as above, so the two fields
                    // are added or left out together.
                    if (!Limit.LIMIT_PTYPE_ENTRYCODE_QUERY) commonField += ",multentrycode";

                    // Price fields need two switches, the default-price one and the per-field
                    // query one, and are added when either is false. For example,
                    // LIMIT_DEFAULT_BUYPRICE1 true with LIMIT_PTYPE_PREBUYPRICE1_QUERY false still
                    // adds prebuyprice1; the field is left off only when both are true.
                    if (!Limit.LIMIT_DEFAULT_BUYPRICE1 || !Limit.LIMIT_PTYPE_PREBUYPRICE1_QUERY) commonField += ",prebuyprice1";
                    if (!Limit.LIMIT_DEFAULT_BUYPRICE2 || !Limit.LIMIT_PTYPE_PREBUYPRICE2_QUERY) commonField += ",prebuyprice2";
                    if (!Limit.LIMIT_DEFAULT_BUYPRICE3 || !Limit.LIMIT_PTYPE_PREBUYPRICE3_QUERY) commonField += ",prebuyprice3";
                    if (!Limit.LIMIT_DEFAULT_BUYPRICE4 || !Limit.LIMIT_PTYPE_PREBUYPRICE4_QUERY) commonField += ",prebuyprice4";
                    if (!Limit.LIMIT_DEFAULT_BUYPRICE5 || !Limit.LIMIT_PTYPE_PREBUYPRICE5_QUERY) commonField += ",prebuyprice5";

                    if (!Limit.LIMIT_DEFAULT_SALEPRICE1 || !Limit.LIMIT_PTYPE_PRESALEPRICE1_QUERY) commonField += ",presaleprice1";
                    if (!Limit.LIMIT_DEFAULT_SALEPRICE2 || !Limit.LIMIT_PTYPE_PRESALEPRICE2_QUERY) commonField += ",presaleprice2";
                    if (!Limit.LIMIT_DEFAULT_SALEPRICE3 || !Limit.LIMIT_PTYPE_PRESALEPRICE3_QUERY) commonField += ",presaleprice3";
                    if (!Limit.LIMIT_DEFAULT_SALEPRICE4 || !Limit.LIMIT_PTYPE_PRESALEPRICE4_QUERY) commonField += ",presaleprice4";
                    if (!Limit.LIMIT_DEFAULT_SALEPRICE5 || !Limit.LIMIT_PTYPE_PRESALEPRICE5_QUERY) commonField += ",presaleprice5";

                    if (!Limit.LIMIT_DEFAULT_SALEPRICE6 || !Limit.LIMIT_PTYPE_PRESALEPRICE6_QUERY) commonField += ",presaleprice6";
                    if (!Limit.LIMIT_DEFAULT_SALEPRICE7 || !Limit.LIMIT_PTYPE_PRESALEPRICE7_QUERY) commonField += ",presaleprice7";
                    if (!Limit.LIMIT_DEFAULT_SALEPRICE8 || !Limit.LIMIT_PTYPE_PRESALEPRICE8_QUERY) commonField += ",presaleprice8";
                    if (!Limit.LIMIT_DEFAULT_SALEPRICE9 || !Limit.LIMIT_PTYPE_PRESALEPRICE9_QUERY) commonField += ",presaleprice9";
                    if (!Limit.LIMIT_DEFAULT_SALEPRICE10 || !Limit.LIMIT_PTYPE_PRESALEPRICE10_QUERY) commonField += ",presaleprice10";

                    // Same two-switch rule for the retail, lowest sale, top sale and top buy
                    // prices. The flag names differ from the field names here; for example,
                    // LIMIT_PTYPE_MACSALEPRICE_QUERY governs topsaleprice.
                    if (!Limit.LIMIT_DEFAULT_RETAILPRICE || !Limit.LIMIT_PTYPE_RETAILPRICE_QUERY) commonField += ",retailprice";
                    if (!Limit.LIMIT_DEFAULT_LOWSALEPRICE || !Limit.LIMIT_PTYPE_LOWSALEPRICE_QUERY) commonField += ",lowsaleprice";
                    if (!Limit.LIMIT_DEFAULT_TOPSALEPRICE || !Limit.LIMIT_PTYPE_MACSALEPRICE_QUERY) commonField += ",topsaleprice";
                    if (!Limit.LIMIT_DEFAULT_TOPBUYPRICE || !Limit.LIMIT_PTYPE_MAXBUYPRICE_QUERY) commonField += ",topbuyprice";

                    if (!Limit.LIMIT_PTYPE_PROPERTY_QUERY) commonField += ",property";
                    if (!Limit.LIMIT_PTYPE_PACKAGEQTY_QUERY) commonField += ",packageqty";
                    if (!Limit.LIMIT_EDWEIGHT_QUERY) commonField += ",weight";
                    if (!Limit.LIMIT_EDVOLUME_QUERY) commonField += ",volume";
                    if (!Limit.LIMIT_PTYPE_TAXNUMBER_QUERY) commonField += ",taxnumber";
                    if (!Limit.LIMIT_PTYPE_TAXRATE_QUERY) commonField += ",taxrate";

                    if (!Limit.LIMIT_PTYPE_BFULLNAME_QUERY) commonField += ",bfullname";
                    if (!Limit.LIMIT_PTYPE_FCUNIT_QUERY) commonField += ",fcunit";
                    if (!Limit.LIMIT_PTYPE_FCPRICE_QUERY) commonField += ",fcprice";
                    if (!Limit.LIMIT_PTYPE_INTEGRAL_QUERY) commonField += ",integral";
                    // The default sale and buy tax rate fields are governed by EXPANSION switches
                    // rather than PTYPE query switches.
                    if (!Limit.LIMIT_EXPANSION_PTYPE_SALETAXRATE) commonField += ",saledefaultrate";
                    if (!Limit.LIMIT_EXPANSION_PTYPE_BUYTAXRATE) commonField += ",buydefaultrate";
                    if (!Limit.LIMIT_PLUCODE_QUERY) commonField += ",plucode"; 
                    break;
                // btype: each contact, bank, payment term, discount and comment field has its own
                // BTYPE query switch, while the last three fields are read from KH switches.
                case "btype":
                    if (!Limit.LIMIT_BTYPE_TEL1_QUERY) commonField += ",tel1";
                    if (!Limit.LIMIT_BTYPE_TEL2_QUERY) commonField += ",tel2";
                    if (!Limit.LIMIT_BTYPE_TEL3_QUERY) commonField += ",tel3";
                    if (!Limit.LIMIT_BTYPE_TELANDADDRESS_QUERY) commonField += ",telandaddress";
                    if (!Limit.LIMIT_BTYPE_POSTCODE_QUERY) commonField += ",postcode";
                    if (!Limit.LIMIT_BTYPE_WWW_QUERY) commonField += ",www";
                    if (!Limit.LIMIT_BTYPE_EMAIL_QUERY) commonField += ",email";
                    if (!Limit.LIMIT_BTYPE_FAX_QUERY) commonField += ",fax";
                    if (!Limit.LIMIT_BTYPE_AREATYPENAME_QUERY) commonField += ",areatypename";
                    if (!Limit.LIMIT_BTYPE_TAXNUMBER_QUERY) commonField += ",taxnumber";
                    if (!Limit.LIMIT_BTYPE_BANK_QUERY) commonField += ",bank";
                    if (!Limit.LIMIT_BTYPE_BANKNAME_QUERY) commonField += ",bankname";
                    if (!Limit.LIMIT_BTYPE_BANKANDACOUNT_QUERY) commonField += ",bankandacount";
                    if (!Limit.LIMIT_BTYPE_LINKMAN1_QUERY) commonField += ",linkman1";
                    if (!Limit.LIMIT_BTYPE_LINKTEL1_QUERY) commonField += ",linktel1";
                    if (!Limit.LIMIT_BTYPE_LINKMOBILE1_QUERY) commonField += ",linkmobile1";
                    if (!Limit.LIMIT_BTYPE_LINKMAN2_QUERY) commonField += ",linkman2";
                    if (!Limit.LIMIT_BTYPE_LINKTEL2_QUERY) commonField += ",linktel2";
                    if (!Limit.LIMIT_BTYPE_LINKMOBILE2_QUERY) commonField += ",linkmobile2";
                    if (!Limit.LIMIT_BTYPE_PYCODE_QUERY) commonField += ",pycode";
                    if (!Limit.LIMIT_BTYPE_ARLIMITTIME_QUERY) commonField += ",arlimittime";
                    if (!Limit.LIMIT_BTYPE_PAYMENTLTIME_QUERY) commonField += ",paymentltime";
                    if (!Limit.LIMIT_BTYPE_SALEZEKOU_QUERY) commonField += ",salezekou";
                    if (!Limit.LIMIT_BTYPE_BUYZEKOU_QUERY) commonField += ",buyzekou";
                    if (!Limit.LIMIT_BTYPE_LINKEMPLOYEE_QUERY) commonField += ",linkemployee";
                    if (!Limit.LIMIT_BTYPE_COMMENT_QUERY) commonField += ",comment";
                    if (!Limit.LIMIT_BTYPE_KH_SHENG) commonField += ",sheng";
                    if (!Limit.LIMIT_BTYPE_KH_SHENG) commonField += ",shi";
                    if (!Limit.LIMIT_BTYPE_KH_XIAN) commonField += ",xian";

                    break;
                // allsettlement produces the same field names as btype, in the same order, but
                // reads them from the EXPANSION_DENOMINATED switches, with GHS switches for the
                // last three. A field can therefore be listed here and not in btype, or the other
                // way round.
                case "allsettlement":
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_TELEPHPONE1) commonField += ",tel1";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_TELEPHPONE2) commonField += ",tel2";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_TELEPHPONE3) commonField += ",tel3";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_ADDRESS) commonField += ",telandaddress";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_ZIPCODE) commonField += ",postcode";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_WEBSITE) commonField += ",www";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_EMAIL) commonField += ",email";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_FAX) commonField += ",fax";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_AREA) commonField += ",areatypename";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_TARIFF) commonField += ",taxnumber";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_ACCOUNTNAME) commonField += ",bank";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_OPENBANK) commonField += ",bankname";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_ACCOUNTID) commonField += ",bankandacount";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_LINKMAN1) commonField += ",linkman1";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_LINK1TELPHONE) commonField += ",linktel1";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_LINK1MOBYPHONE) commonField += ",linkmobile1";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_LINKMAN2) commonField += ",linkman2";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_LINK2TELPHONE) commonField += ",linktel2";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_LINK2MOBYPHONE) commonField += ",linkmobile2";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_PYCODE) commonField += ",pycode";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_ARLIMIT) commonField += ",arlimittime";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_APLIMIT) commonField += ",paymentltime";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_SALEDISCOUNT) commonField += ",salezekou";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_BUYDISCOUNT) commonField += ",buyzekou";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_ETYPEID) commonField += ",linkemployee";
                    if (!Limit.LIMIT_EXPANSION_DENOMINATED_COMMENT) commonField += ",comment";
                    if (!Limit.LIMIT_BTYPE_GHS_SHENG) commonField += ",sheng";
                    if (!Limit.LIMIT_BTYPE_GHS_SHENG) commonField += ",shi";
                    if (!Limit.LIMIT_BTYPE_GHS_XIAN) commonField += ",xian";

                    break;
                // employee: per-field query flags come first, followed by settings that add fields
                // whatever those query flags say.
                case "employee":
                    if (!Limit.LIMIT_ETYPE_BIRTHDAY_QUERY) commonField += ",birthday";
                    if (!Limit.LIMIT_ETYPE_TEL_QUERY) commonField += ",tel";
                    if (!Limit.LIMIT_ETYPE_MOB_QUERY) commonField += ",mob";
                    if (!Limit.LIMIT_ETYPE_MAIL_QUERY) commonField += ",mail";
                    if (!Limit.LIMIT_ETYPE_JOB_QUERY) commonField += ",job";
                    if (!Limit.LIMIT_ETYPE_POSTCODE_QUERY) commonField += ",postcode";
                    if (!Limit.LIMIT_ETYPE_ADDRESS_QUERY) commonField += ",address";
                    if (!Limit.LIMIT_ETYPE_DEPARTMENT_QUERY) commonField += ",department";
                    if (!Limit.LIMIT_ETYPE_TEAM_QUERY) commonField += ",team";
                    if (!Limit.LIMIT_ETYPE_PYCODE_QUERY) commonField += ",pycode";
                    if (!Limit.LIMIT_ETYPE_COMMENT_QUERY) commonField += ",comment";
                    if (!Limit.LIMIT_ETYPE_YOUHUIPRICE_QUERY) commonField += ",maxpre";
                    if (!Limit.LIMIT_ETYPE_TICENG_QUERY) commonField += ",tichengrate";
                    if (!Limit.LIMIT_ETYPE_MINIMUMDISCOUNTFORPURCHASE_QUERY) commonField += ",buyerminvalue";
                    if (!Limit.LIMIT_ETYPE_MINIMUMDISCOUNTFORSALES_QUERY) commonField += ",saleminvalue";

                    // team is added for any product other than QP, and for QP only when
                    // ListContains reports QPVer among 1,2,3. If LIMIT_ETYPE_TEAM_QUERY was
                    // already false, team then occurs twice in the result.
                    if (AppUtils.productName != "QP")
                    {
                        commonField += ",team";
                    }
                    else
                    {
                        if (AppUtils.ListContains("1,2,3", AppUtils.QPVer))
                        {
                            commonField += ",team";
                        }
                    }

                    // Adds tichengrate whenever CruVer occurs anywhere in expansionField, even
                    // when LIMIT_ETYPE_TICENG_QUERY is true. For example, CruVer V3_Sp is found at
                    // index 12 and adds it, so tichengrate can also occur twice.
                    if (expansionField.IndexOf(AppUtils.CruVer) >= 0) commonField += ",tichengrate";

                    // sfullname is added when SysData.IfSType is false; the stock case repeats the
                    // same check.
                    if (!SysData.IfSType) commonField += ",sfullname";
                    // One flag adds two fields at once, usercode1 and fullname1, whenever
                    // UserConfig.IsPosStart is false.
                    if (!UserConfig.IsPosStart) commonField += ",usercode1,fullname1";
                    break;
                // stock: the first fields use KTYPE query flags, and the later ones use STOCK
                // flags without the QUERY suffix, plus the shared IfSType check for sfullname.
                case "stock":
                    if (!Limit.LIMIT_KTYPE_NAME_QUERY) commonField += ",name";
                    if (!Limit.LIMIT_KTYPE_ADDRESS_QUERY) commonField += ",add";
                    if (!Limit.LIMIT_KTYPE_TEL_QUERY) commonField += ",tel";
                    if (!Limit.LIMIT_KTYPE_LINKMAN_QUERY) commonField += ",linkman";
                    if (!Limit.LIMIT_KTYPE_PYCODE_QUERY) commonField += ",pycode";
                    if (!Limit.LIMIT_KTYPE_COMMENT_QUERY) commonField += ",comment";
                    if (!SysData.IfSType) commonField += ",sfullname";
                    if (!Limit.LIMIT_STOCK_ZW) commonField += ",job";
                    if (!Limit.LIMIT_STOCK_MOBILE) commonField += ",mobile";
                    if (!Limit.LIMIT_STOCK_SHENG) commonField += ",sheng";
                    if (!Limit.LIMIT_STOCK_SHI) commonField += ",shi";
                    if (!Limit.LIMIT_STOCK_XIAN) commonField += ",xian";
                    if (!Limit.LIMIT_STOCK_POSTCODE) commonField += ",postcode";
                    break;
                // department: six fields, each behind one DTYPE query flag.
                case "department":
                    if (!Limit.LIMIT_DTYPE_NAME_QUERY) commonField += ",name";
                    if (!Limit.LIMIT_DTYPE_TEL_QUERY) commonField += ",tel";
                    if (!Limit.LIMIT_DTYPE_FAX_QUERY) commonField += ",fax";
                    if (!Limit.LIMIT_DTYPE_LINKMAN_QUERY) commonField += ",linkman";
                    if (!Limit.LIMIT_DTYPE_PYCODE_QUERY) commonField += ",pycode";
                    if (!Limit.LIMIT_DTYPE_COMMENT_QUERY) commonField += ",comment";
                    break;
                // stype: besides the flags named after their fields, the JM flag governs name and
                // the BZ flag governs comment.
                case "stype":
                    if (!Limit.LIMIT_STYPE_TEL_QUERY) commonField += ",tel";
                    if (!Limit.LIMIT_STYPE_LINKMAN_QUERY) commonField += ",linkman";
                    if (!Limit.LIMIT_STYPE_BTYPE1FULL_QUERY) commonField += ",btype1full";
                    if (!Limit.LIMIT_STYPE_BTYPE2FULL_QUERY) commonField += ",btype2full";
                    if (!Limit.LIMIT_STYPE_PYCODE_QUERY) commonField += ",pycode";
                    if (!Limit.LIMIT_STYPE_PRICETUYPEFULL_QUERY) commonField += ",pricetypefull";
                    if (!Limit.LIMIT_STYPE_JM_QUERY) commonField += ",name";
                    if (!Limit.LIMIT_STYPE_BZ_QUERY) commonField += ",comment";

                    break;
                // areatype: five fields, each behind one ATYPE query flag.
                case "areatype":
                    if (!Limit.LIMIT_ATYPE_NAME_QUERY) commonField += ",name";
                    if (!Limit.LIMIT_ATYPE_TEL_QUERY) commonField += ",tel";
                    if (!Limit.LIMIT_ATYPE_LINKMAN_QUERY) commonField += ",linkman";
                    if (!Limit.LIMIT_ATYPE_PYCODE_QUERY) commonField += ",pycode";
                    if (!Limit.LIMIT_ATYPE_COMMENT_QUERY) commonField += ",comment";
                    break;
                // wcitype: eighteen fields, each behind its own WCITYPE flag; the FISTMAINTAIN
                // flags govern the firstmaintain fields.
                case "wcitype":
                    if (!Limit.LIMIT_WCITYPE_ENGINENUMBER_QUERY) commonField += ",enginenumber";
                    if (!Limit.LIMIT_WCITYPE_FRAMENUMBER_QUERY) commonField += ",framenumber";
                    if (!Limit.LIMIT_WCITYPE_TRANSMISSIONNUMBER_QUERY) commonField += ",transmissionnumber";
                    if (!Limit.LIMIT_WCITYPE_VIN_QUERY) commonField += ",vin";
                    if (!Limit.LIMIT_WCITYPE_COLOR_QUERY) commonField += ",color";
                    if (!Limit.LIMIT_WCITYPE_RECORDDATE_QUERY) commonField += ",recorddate";
                    if (!Limit.LIMIT_WCITYPE_FORCEMAINTAINDATE_QUERY) commonField += ",forcemaintaindate";
                    if (!Limit.LIMIT_WCITYPE_FORCEMAINTAINMILEAGE_QUERY) commonField += ",forcemaintainmileage";
                    if (!Limit.LIMIT_WCITYPE_FISTMAINTAINDATE_QUERY) commonField += ",firstmaintaindate";
                    if (!Limit.LIMIT_WCITYPE_FISTMAINTAINMILEAGE_QUERY) commonField += ",firstmaintainmileage";
                    if (!Limit.LIMIT_WCITYPE_PYCODE_QUERY) commonField += ",pycode";
                    if (!Limit.LIMIT_WCITYPE_COMMENT_QUERY) commonField += ",comment";
                    if (!Limit.LIMIT_WCITYPE_LEAVEFACTORYNUM_QUERY) commonField += ",leavefactorynum";
                    if (!Limit.LIMIT_WCITYPE_LEAVEFACTORYDATE_QUERY) commonField += ",leavefactorydate";
                    if (!Limit.LIMIT_WCITYPE_DRIVER_QUERY) commonField += ",driver";
                    if (!Limit.LIMIT_WCITYPE_DRIVERMOBILEPHONE_QUERY) commonField += ",drivermobilephone";
                    if (!Limit.LIMIT_WCITYPE_CARDNUMBER_QUERY) commonField += ",cardnumber";
                    if (!Limit.LIMIT_WCITYPE_CFULLNAME_QUERY) commonField += ",cfullname";
                    break;
                // witype: twelve fields; the ITEAMTYPE flag governs itemtype, and each of the five
                // userdefine fields has its own flag.
                case "witype":
                    if (!Limit.LIMIT_WITYPE_ITEAMTYPE_QUERY) commonField += ",itemtype";
                    if (!Limit.LIMIT_WITYPE_CHARGEMODE_QUERY) commonField += ",chargemode";
                    if (!Limit.LIMIT_WITYPE_AFULLNAME_QUERY) commonField += ",afullname";
                    if (!Limit.LIMIT_WITYPE_MAINTAINDAYS_QUERY) commonField += ",maintaindays";
                    if (!Limit.LIMIT_WITYPE_MAINTAINMILEAGE_QUERY) commonField += ",maintainmileage";
                    if (!Limit.LIMIT_WITYPE_PYCODE_QUERY) commonField += ",pycode";
                    if (!Limit.LIMIT_WITYPE_USERDEFINE1_QUERY) commonField += ",userdefine1";
                    if (!Limit.LIMIT_WITYPE_USERDEFINE2_QUERY) commonField += ",userdefine2";
                    if (!Limit.LIMIT_WITYPE_USERDEFINE3_QUERY) commonField += ",userdefine3";
                    if (!Limit.LIMIT_WITYPE_USERDEFINE4_QUERY) commonField += ",userdefine4";
                    if (!Limit.LIMIT_WITYPE_USERDEFINE5_QUERY) commonField += ",userdefine5";
                    if (!Limit.LIMIT_WITYPE_COMMENT_QUERY) commonField += ",comment";
                    break;
                // Any table name that matches no case after lowering falls through with the list
                // still holding just typeid.
                default:
                    break;
            }
            // The caller receives typeid plus every appended name in statement order. For example,
            // btype gives typeid,tel1,email when only those two BTYPE query flags are false.
            return commonField;
        }

    }
}
