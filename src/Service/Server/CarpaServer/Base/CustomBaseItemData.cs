/*
 * Builds grid data for the custom item named by the "ids" parameter. DoQuery returns a table with
 * an "id" column followed by one column per xw_SelfDataType name, with rows taken from the item's
 * CustomReferenceValue records. ExpandColumn reports column names as grid captions and data
 * fields, and it gets them through its own connection. Both methods stop early when the hash is
 * empty or "ids" is blank.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class CustomBaseItemData : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        public CustomBaseItemData(IHashObject param)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = param;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // An empty hash or blank ids gives a table with no columns and no rows.
            if (this.queryParams.Count == 0)
                return new DataTable();
            if (this.queryParams["ids"].ToString().Length == 0)
                return new DataTable();

            string strSql = "select id, ReferenId,Fullname,id from CustomReferenceValue where itemsid=@ids";
            dbHelper.AddParameter("@ids", this.queryParams["ids"].ToString());
            DataTable dataTable1 = dbHelper.ExecuteSQL(strSql);
        
            DataTable dataTable = new DataTable();
            if (dataTable1.Rows.Count > 0)
            {
                // Only the first row's ReferenId sets the columns for every row. Its ids are
                // separated by 'я', and the replace turns them into an IN list, so "3я7" becomes
                // "3,7".
                strSql = "select a._id as [id] ,a.name as colname  from xw_SelfDataType a where a._Id in (" + dataTable1.Rows[0]["ReferenId"].ToString().Replace('я', ',') + ")";
                DataTable referenceColTable = dbHelper.ExecuteSQL(strSql);
                dataTable.Columns.Add("id");

                foreach (DataRow dataRow in referenceColTable.Rows)
                {
                    // Column order follows the rows this select returns, which need not follow the
                    // order of ids in the list.
                    dataTable.Columns.Add(dataRow["colname"].ToString());
                }

                for (int i = 0; i < dataTable1.Rows.Count; i++)
                {
                    // Fullname holds records separated by commas, with each record's values
                    // separated by 'я'. For example, "AяB,CяD" gives two rows: (id, A, B) and (id,
                    // C, D).
                    string[] values = dataTable1.Rows[i]["Fullname"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string s in values)
                    {
                        string[] ss = s.Split(new char[] { 'я' }, StringSplitOptions.RemoveEmptyEntries);
                        // j starts at 1 because column 0 holds the id. A record with more values
                        // than there are name columns would index past the last column and throw.
                        int j = 1;
                        DataRow dataRow = dataTable.NewRow();
                        foreach (string sss in ss)
                        {
                            // The id is set inside the value loop, so a record made only of
                            // separators, such as "яя", is added with its id left empty.
                            dataRow[0] = dataTable1.Rows[i]["id"].ToString();
                            dataRow[j] = sss;
                            j = j + 1;
                        }
                        dataTable.Rows.Add(dataRow);
                    }
                }
                return dataTable;
            }
            else
            {                
                // With no stored values, the column list comes from the item's referenceidlist
                // instead, so the grid gets its columns but no rows.
                strSql = "select referenceidlist from customPtypeItems where id=@itemid";
                dbHelper.AddParameter("@itemid", this.queryParams["ids"].ToString());
                DataTable dataTable2 = dbHelper.ExecuteSQL(strSql);
                if (dataTable2.Rows.Count > 0)
                {
                    strSql = "select a._id as [id] ,a.name as colname  from xw_SelfDataType a where a._Id in (" + dataTable2.Rows[0]["referenceidlist"].ToString().Replace('я', ',') + ")";
                    DataTable referenceColTable = dbHelper.ExecuteSQL(strSql);
                    dataTable.Columns.Add("id");

                    foreach (DataRow dataRow in referenceColTable.Rows)
                    {
                        dataTable.Columns.Add(dataRow["colname"].ToString());
                    }
                }
                // If the item is not found either, the table has no columns.
                return dataTable;
            }
        }

        public void ExpandColumn(ColumnExpandInfo info)
        {
            if (this.queryParams.Count == 0)
                return;
            if (this.queryParams["ids"].ToString().Length == 0)
                return;

            // The column name is set only after the same checks DoQuery makes have passed.
            info.Name = "text";

            // This helper is separate from the one DoQuery receives and is disposed when the block
            // ends.
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                CarpaServer.Common.PtypeCustomItemHelper editHelper = new CarpaServer.Common.PtypeCustomItemHelper(helper);
                DataTable dt = editHelper.GetGridDataByID(this.queryParams["ids"].ToString());
                foreach (DataRow row in dt.Rows)
                {
                    // The same colname serves as both caption and data field.
                    info.Captions.Add(row["colname"].ToString());
                    info.DataFields.Add(row["colname"].ToString());
                }                
            }
        }
    }
}
