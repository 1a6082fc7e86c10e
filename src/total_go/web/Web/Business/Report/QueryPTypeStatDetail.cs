/*
 * Runs a paged product statistics detail report. The constructor rewrites the caller's parameter
 * hash, forcing some filters, defaults, paging and operator fields. DoQuery then picks one of two
 * stored procedures and runs it with that hash. AddSummaryItems names the columns totalled in the
 * summary row. FormatData blanks amount columns on a result table according to each row's bill
 * type.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer;

[Serializable]
public class QueryPTypeStatDetailPagerSource : XWDbPagerDataSource
{
    public QueryPTypeStatDetailPagerSource(IHashObject pageParams)
        : base(UserInfo.ConnectionString)
    {
        // queryParams holds the caller's hash itself, so every assignment below also changes the
        // object the caller passed in.
        queryParams = pageParams;
        // These keys are overwritten whatever the caller sent. Only priceMode keeps a supplied
        // value, falling back to "0" when it is absent.
        queryParams["sortfield"] = "";
        queryParams["checkCode"] = "";
        queryParams["checkName"] = "";
        if (!queryParams.ContainsKey("priceMode"))
        {
            queryParams["priceMode"] = "0";
        }
        queryParams["atypeid"] = "";

        queryParams.CheckSetValue("ptypeid", "");
        queryParams.CheckSetValue("btypeid", "00000");
        queryParams.CheckSetValue("dealbtypeid", "");
        queryParams.CheckSetValue("etypeid", "00001");
        queryParams.CheckSetValue("etypeid1", "00001");
        queryParams.CheckSetValue("dtypeid", "00000");
        queryParams.CheckSetValue("parid", "");
        queryParams.CheckSetValue("atypeid", "");
        // Paging restarts at page 1 with the user's configured row count, and chvOperatorID ties
        // the query to the signed-in user.
        queryParams["intPageNo"] = "1";
        queryParams["intPageSize"] = UserInfo.UserDeRowCount;
        queryParams["chvOperatorID"] = UserInfo.UserID;
        queryParams["PageNo"] = 1;
        // Reading explain and comment back with a default of "" means a missing key ends up stored
        // as an empty string.
        queryParams["explain"] = queryParams.GetValue<string>("explain", "");
        queryParams["comment"] = queryParams.GetValue<string>("comment", "");
        queryParams["ptypeproperty"] = 0;
    }

    protected override DataTable DoQuery(DbHelper dbHelper)
    {
        // chrFlag is set here, at query time, so it holds whatever the constructor or the caller
        // put in the hash.
        queryParams["chrFlag"] = "2";

        string function = "Web_StatTypeDetailQuery1";

        // An inputType of "S" selects the salesman detail procedure. Any other value, including a
        // missing key, keeps the type detail procedure. Either one runs through AppUtilsFunction
        // rather than the dbHelper passed in.
        if (queryParams.GetValue<string>("inputType") == "S")
        {
            function = "Web_StatSalesManDetailQuery";
        }

        DataTable queryTable = AppUtilsFunction.ExecuteProcedure(function, queryParams);

        return queryTable;
    }

    public override void AddSummaryItems(SummaryItemCollection items)
    {
        items.Add("qty");
        items.Add("total");
        items.Add("taxtotal");
        // ntotal and ntaxtotal are summed only outside foreign-currency mode.
        if (!SysData.IsForeignCurrency)
        {
            items.Add("ntotal");
            items.Add("ntaxtotal");
        }
        items.Add("costtotal");
        items.Add("taxge");
        items.Add("maoli");
        items.Add("atotal");
        items.Add("ptotal");
        items.Add("sharefee");
        items.Add("munitqty");
        items.Add("nqty");
        items.Add("nbrcqty");
    }

    /// <summary>
    /// Bill types 148 and 149 lose their quantity, price, cost, margin, tax and total values. Of
    /// the remaining two amounts, 148 keeps atotal and 149 keeps ptotal. Every other bill type
    /// clears both atotal and ptotal. Rows are changed in place and the same table is returned.
    /// </summary>
    private DataTable FormatData(DataTable table)
    {
        string billType;
        foreach (DataRow row in table.Rows)
        {
            billType = Convert.ToString(row["billtype"]);
            if (billType == "148" || billType == "149")
            {
                row["qty"] = DBNull.Value;
                row["price"] = DBNull.Value;
                row["costprice"] = DBNull.Value;
                row["maolilu"] = DBNull.Value;
                row["maoli"] = DBNull.Value;
                row["costtotal"] = DBNull.Value;
                row["taxge"] = DBNull.Value;
                row["taxtotal"] = DBNull.Value;
                row["total"] = DBNull.Value;
                if (billType == "148")
                {
                    row["ptotal"] = DBNull.Value;
                }
                else
                {
                    row["atotal"] = DBNull.Value;
                }
            }
            else
            {
                row["atotal"] = DBNull.Value;
                row["ptotal"] = DBNull.Value;
            }
        }
        return table;
    }
}
