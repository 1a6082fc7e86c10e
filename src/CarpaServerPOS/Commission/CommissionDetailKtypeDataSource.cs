/*
 * A paged data source for commission detail rows: the constructor fixes sorting by qty ascending
 * and copies the caller's "type" into "mType". DoQuery adds a reporting flag, runs a stored
 * procedure and passes the result through FormatData, which blanks margin columns on some rows.
 * AddSummaryItems picks the summed columns by type. The static GetTotal00 separately reads one row
 * from another procedure into a HashObject.
 */
using System;
using System.Collections.Generic;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Commission
{
    [Serializable]
    public class CommissionDetailKtypeDataSource : XWDbPagerDataSource
    {

        public CommissionDetailKtypeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams now refers to the caller's object, so the writes below also show up in
            // pageParams.
            queryParams = pageParams;
            queryParams["sortfield"] = "qty";
            queryParams["sorttype"] = "asc";
            queryParams["mType"] = pageParams["type"];

            queryParams.CheckSetValue("dealbtypeid", string.Empty);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The bool is sent to the procedure as 0 or 1.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);

            return FormatData(AppUtilsFunction.ExecuteProcedure("Web_BCommissionDetailQuery", queryParams));
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
            items.Add("mqty");
            items.Add("nqty");
            items.Add("ntotal");
            items.Add("ntaxtotal");

            // The summed cost and margin columns are added only when type is "WK". A missing
            // "type" makes ToString throw.
            if (queryParams["type"].ToString()=="WK")
            {
                items.Add("costtotal");
                items.Add("maoli");
            }

        }

        /// <summary>
        /// Rows are changed in place and the same table is returned. A row with billtype "140"
        /// loses maoli and maolilu, and one with "141" keeps them.
        /// </summary>
        private DataTable FormatData(DataTable table)
        {
            foreach (DataRow r in table.Rows)
            {
                if (r["billtype"].ToString() != "141")
                {
                    r["maoli"] = DBNull.Value;
                    r["maolilu"] = DBNull.Value;
                }
            }

            return table;
        }

        public static HashObject GetTotal00(IDictionary<string,object> queryParams)
        {
            
            HashObject ho = new HashObject();
            // nqty gets no default, so it is present only when the procedure returns a row.
            ho["qty"] = Decimal.Zero;
            ho["total"] = Decimal.Zero;
            ho["costtotal"] = Decimal.Zero;
            
            string type = queryParams["type"].ToString();
            // The procedure receives "144", or "140" when type is "WK".
            string dealBTypeId = "144";
            if(type=="WK")
            {
                dealBTypeId = "140";
            }

            string ptypeid = queryParams["ptypeid"].ToString();
            // The value "00000" becomes an empty string before it is passed.
            if(ptypeid=="00000")
            {
                ptypeid = "";
            }


            string dealbtypeid = queryParams["dealbtypeid"].ToString();
            if(dealbtypeid == "00000")
            {
                dealbtypeid = "";
            }

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                DataTable t = new DataTable();

                t = dbHelper.ExecuteProcedure("Web_GetCommissinIni",

                    UserInfo.UserID,
                    ptypeid,
                    dealbtypeid,
                    dealBTypeId,
                    queryParams["stypeid"],
                    queryParams["ptypecategoryid"].ToString()
                    );

                // Only the first row is read, and the break ends the loop.
                foreach (DataRow dr in t.Rows)
                {
                    ho["qty"] = Convert.ToDecimal( dr["iniqty"]);
                    ho["nqty"] = Convert.ToDecimal(dr["ininqty"]);
                    ho["total"] = Convert.ToDecimal(dr["initotal"]);
                    ho["costtotal"] = Convert.ToDecimal(dr["inicosttotal"]);
                    break;

                }

            }

            return ho;
        }
    }
}
