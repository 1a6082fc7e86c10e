/*
 * Runs a base search through BaseUtils.SearchBase with fixed paging and filter values and formats
 * the result with BtypePageHelper.FormatData. By default it returns only rows whose deleted value
 * is not 1. The parid prefix picks the search mode and root.
 */
using System;
using System.Data;
using System.Linq;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Linq.Properties;

namespace CarpaServer.Base
{
    [Serializable]
    public class BtypeQueryResultPagerDataSource : XWDbPagerDataSource
    {
        public BtypeQueryResultPagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = qeryParams;

            queryParams["MagEType"] = UserInfo.UserID;

            queryParams["mode"] = BaseTypeOfSearch.Btype2;

            // parid must be set. A value starting with "00001", such as "0000100003", becomes
            // "00001" with mode Btype1, and anything else becomes "00002" with the Btype2 mode set
            // above.
            if (AppUtils.Left(qeryParams["parid"].ToString(), 5) == "00001")
            {
                queryParams["parid"] = "00001";
                queryParams["mode"] = BaseTypeOfSearch.Btype1;
            }
            else
            {
                queryParams["parid"] = "00002";
            }

            queryParams["FiltVal"] = "";
            queryParams["barcode"] = "";
            queryParams["ktypeid"] = "00000";
            qeryParams.CheckSetValue("startdate", "");
            qeryParams.CheckSetValue("enddate", "");

            //分页
            queryParams["pageno"] = 999999;
            queryParams["pagecount"] = 999999;
            queryParams["pagesize"] = 999999;

            qeryParams.CheckSetValue("usercode", "");
            qeryParams.CheckSetValue("fullname", "");

            queryParams["pagenumber"] = 0;
            queryParams["PageRows"] = 0;
            queryParams["PageNumberCount"] = 0;
            queryParams["ifDeleted"] = 0;
        }

        /// <summary>
        /// This field is static, so every instance and request shares it, and each DoQuery replaces
        /// it with a reference to its own parameters.
        /// </summary>
        public static Carpa.Web.Script.IHashObject btypeparam = new Carpa.Web.Script.HashObject();

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            btypeparam = queryParams;

            DataTable dt = BtypePageHelper.FormatData(BaseUtils.SearchBase(queryParams));
            DataTable newdt = dt.Clone();

            // The constructor sets ifDeleted to 0, so the unfiltered branch runs only if that
            // value is changed after construction.
            if (queryParams.GetValue<int>("ifDeleted") == 0)
            {
                DataRow[] rows = dt.Select("deleted <> 1");

                foreach (DataRow row in rows)
                {
                    DataRow newrow = newdt.NewRow();

                    // A DataRow belongs to a single table, so the values are copied into a new row
                    // of newdt, whose schema came from Clone.
                    newrow.ItemArray = (object[])row.ItemArray.Clone();

                    newdt.Rows.Add(newrow);
                }
            }
            else
            {
                newdt = dt;
            }

            return newdt;
        }
    }
}
