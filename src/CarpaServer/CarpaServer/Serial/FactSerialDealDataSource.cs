/*
 * Pages rows returned by FactSerialDealDataSourceHelper, which runs on the DbHelper passed in. The
 * constructor first resets the filter parameters. After the join, the name column is blanked for
 * one stock id.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Serial
{
    [Serializable()]
    public class FactSerialDealDataSource:XWDbPagerDataSource
    {
        public FactSerialDealDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // Keys set by direct assignment are overwritten with an empty string or zero, whatever
            // the caller passed. The CheckSetValue keys go through that call instead.
            queryParams = pageParams;
            queryParams["serial"] = "";
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["searchmode"] = 0;
            queryParams["ismode"] = 0;
            queryParams["jtypeid"] = "";
            queryParams.CheckSetValue("user", "");
            queryParams["note"] = "";
            queryParams["showalluser"] = 0;
            queryParams["bname"] = "";
            queryParams["jname"] = "";
            queryParams["tablename"] = "";
            queryParams.CheckSetValue("comment1", "");
            queryParams.CheckSetValue("comment2", "");
            queryParams.CheckSetValue("comment3", "");
            queryParams.CheckSetValue("ptypecategoryid", "");
        }
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
            foreach(DataRow row in table.Rows)
            { 
                // For rows whose ktypeid is "10000", ktypeid_fullname is cleared to an empty
                // string. This runs after the join has filled that column.
                if(row["ktypeid"].ToString()=="10000")
                {
                    row["ktypeid_fullname"] = "";
                }
            }
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            FactSerialDealDataSourceHelper helper = new FactSerialDealDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
        //设置合计列的字段
        public override void AddSummaryItems(SummaryItemCollection items)
        {

        }
    }
}
