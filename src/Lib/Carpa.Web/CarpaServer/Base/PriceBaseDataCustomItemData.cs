/*
 * Fills a paged grid with custom-item values for a product from one of two sources, picked by the
 * customitemfrom parameter. For source "1", reference rows pack records and values into Fullname
 * with ',' and 'я' separators, and each record becomes one grid row with one column per referenced
 * data type. For source "0", the live entries of one self-defined data type are listed under a
 * single column. ExpandColumn reports the same column names to the grid, so its headings must
 * match the columns DoQuery builds.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.Data.Client;
using Carpa.Web.UI.Control.ColumnConfig;
using System.Security.Cryptography;
using Carpa.Data.Common.Expressions;
using Carpa.Xerces.Xml;
using Carpa.Xerces.Xsl;
using Carpa.Xerces.XSLT;
using Carpa.Xerces.XPath;
using Carpa.XiWa;
using Carpa.XiWa.Common;
using Carpa.XiWa.Evaluate;
using Carpa.XiWa.Script;
using Newtonsoft.Json.Linq;



namespace CarpaServer.Base
{
	/// <summary>PriceBaseDataCustomItemData的摘要。</summary>
	[Serializable]
	public class PriceBaseDataCustomItemData :XWDbPagerDataSource, Carpa.Web.Script.IPagerDataColumnExpand
	{
		/// <summary>
		/// Keeps the caller's parameters as queryParams, where DoQuery and ExpandColumn read
		/// customitemfrom, customitemid, customitemname and fullnamevalue. The connection comes
		/// from the current user's connection string.
		/// </summary>
		public PriceBaseDataCustomItemData(IHashObject param):base(UserInfo.ConnectionString)
		{
			queryParams = param;
		}

		protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
		{
            // Without parameters, or without customitemfrom, the grid gets a table with no columns
            // and no rows.
            if (queryParams.Count==0)
                return new DataTable();
            if (queryParams["customitemfrom"] == null)
                return new DataTable();

            DataTable dt = new DataTable();
            switch (queryParams["customitemfrom"].ToString())
            {
                case "1":
                    // Convert.ToInt64 turns customitemid into an integer before it goes into the
                    // SQL text, so a non-numeric value throws before any query runs.
                    string sql = "select ReferenId,Fullname,id from CustomReferenceValue where itemsid=" + Convert.ToInt64(queryParams["customitemid"].ToString()).ToString();

                    if (queryParams.GetValue<string>("fullnamevalue") != null)
                    {
                        // A '/' typed by the user becomes 'я', the separator stored inside
                        // Fullname, so a search such as "Red/42" can match a stored "Redя42".
                        string filter = queryParams.GetValue<string>("fullnamevalue").Replace('/', 'я');
                        sql = "select ReferenId,Fullname,id from CustomReferenceValue where itemsid=" + Convert.ToInt64(queryParams["customitemid"].ToString()).ToString() + " and Fullname like '%'+@fullnamevalue+'%' ";
                        dbHelper.AddParameter("@fullnamevalue", filter);
                    }

                    DataTable dt0 = dbHelper.ExecuteSQL(sql);

                    if (dt0.Rows.Count > 0)
                    {
                        // Only the first row's ReferenId decides the columns: its 'я'-separated
                        // ids become a comma list for the IN clause, so "3я7" gives "in (3,7)".
                        sql = "select a._id as [id] ,a.name as colname  from xw_SelfDataType a where a._Id in (" + dt0.Rows[0]["ReferenId"].ToString().Replace('я', ',') + ")";

                        DataTable dt1 = dbHelper.ExecuteSQL(sql);
                        // The first two columns are always id and datafrom, and the value columns
                        // start at index 2, which is why i1 starts at 2 below.
                        dt.Columns.Add("id");
                        dt.Columns.Add("datafrom");
                        foreach (DataRow dr in dt1.Rows)
                        {
                            dt.Columns.Add(dr["colname"].ToString());
                        }
                        for (int i = 0; i < dt0.Rows.Count; i++)
                        {
                            // Fullname holds records split by ',' and each record holds its values
                            // split by 'я'. With columns id, datafrom, Color and Size, a Fullname
                            // of "Redя42,Blueя40" yields two rows: (id, "1", Red, 42) and (id,
                            // "1", Blue, 40).
                            string[] fullnames = dt0.Rows[i]["Fullname"].ToString().Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string fl in fullnames)
                            {
                                string[] fulls = fl.Split(new Char[] { 'я' }, StringSplitOptions.RemoveEmptyEntries);
                                int i1 = 2;
                                DataRow drrow = dt.NewRow();

                                // id and datafrom are written inside this loop, so a record with
                                // no values produces a row whose cells all stay empty.
                                foreach (string f in fulls)
                                {
                                    drrow[0] = dt0.Rows[i]["id"].ToString();
                                    drrow[1] = queryParams["customitemfrom"].ToString();
                                    drrow[i1] = f;
                                    i1++;
                                }
                                dt.Rows.Add(drrow);
                            }
                        }
                    }
                    else
                    {
                        // When no values match, for instance because the filter excludes them all,
                        // the columns come from the item's referenceidlist instead. The grid then
                        // still shows its headings with no rows, and if the item itself is missing
                        // the table has no columns.
                        sql = "select  * from customPtypeItems where id=" + Convert.ToInt64(queryParams["customitemid"].ToString()).ToString();
                        DataTable dt00 = dbHelper.ExecuteSQL(sql);
                        if (dt00.Rows.Count > 0)
                        {
                            sql = "select a._id as [id] ,a.name as colname  from xw_SelfDataType a where a._Id in (" + dt00.Rows[0]["referenceidlist"].ToString().Replace('я', ',') + ")";
                            DataTable dt1 = dbHelper.ExecuteSQL(sql);
                            dt.Columns.Add("id");
                            dt.Columns.Add("datafrom");
                            foreach (DataRow dr in dt1.Rows)
                            {
                                dt.Columns.Add(dr["colname"].ToString());
                            }
                            
                        }
                    }

                    break;
                case "0":
                    sql = "select _id,FullName from xw_SelfData where Deleted=0 and ParTypeId <> 'root' and DataTypeId=" + Convert.ToInt64(queryParams["customitemid"].ToString()).ToString();
                    if (queryParams.GetValue<string>("fullnamevalue") != null)
                    {
                        sql = "select _id,FullName from xw_SelfData where Deleted=0 and ParTypeId <> 'root' and DataTypeId=" + Convert.ToInt64(queryParams["customitemid"].ToString()).ToString() + " and FullName like '%'+@fullnamevalue+'%'";
                        // Unlike source "1", the filter text here is passed as typed, without
                        // turning '/' into 'я'.
                        dbHelper.AddParameter("@fullnamevalue", queryParams["fullnamevalue"].ToString());
                    }

                    DataTable dt2 = dbHelper.ExecuteSQL(sql);
                    if (dt2.Rows.Count > 0)
                    {
                        dt.Columns.Add("id");
                        dt.Columns.Add("datafrom");
                        // The single value column is named after customitemname, which is also the
                        // data field ExpandColumn registers for this source.
                        dt.Columns.Add(queryParams["customitemname"].ToString());

                        for (int i = 0; i < dt2.Rows.Count; i++)
                        {
                            DataRow drrow = dt.NewRow();

                            drrow["id"] = dt2.Rows[i]["_id"];
                            drrow["datafrom"] = queryParams["customitemfrom"].ToString();
                            drrow[queryParams["customitemname"].ToString()] = dt2.Rows[i]["FullName"];
                            dt.Rows.Add(drrow);
                        }
                    }
                    else
                    {
                        // With no entries the table still gets the named column, but not id or
                        // datafrom.
                        dt.Columns.Add(queryParams["customitemname"].ToString());
                    }
                    break;

            }
            // Any customitemfrom other than "0" or "1" falls through and returns a table with no
            // columns.
            return dt;
		}
		#region IPagerDataColumnExpand 成员

		/// <summary>
		/// Adds the extra grid columns under the name customitem. Each caption equals its data
		/// field, so it must match a column name DoQuery produces for the same parameters.
		/// </summary>
		public void ExpandColumn(ColumnExpandInfo info)
		{

            if (queryParams.Count == 0)
                return;
            if (queryParams["customitemfrom"] == null)
                return;
            info.Name = "customitem";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {

                switch (queryParams["customitemfrom"].ToString())
                {
                    case "1":
                        CarpaServer.Common.PtypeCustomItemHelper customHelper = new CarpaServer.Common.PtypeCustomItemHelper(dbHelper);
                        // The column names come from the helper's colname field, the same field
                        // DoQuery uses to name the value columns for source "1".
                        DataTable dt = customHelper.GetGridDataByID(queryParams["customitemid"].ToString());
                        foreach (DataRow dr in dt.Rows)
                        {
                            info.Captions.Add(dr["colname"].ToString());
                            info.DataFields.Add(dr["colname"].ToString());
                        }
                        break;
                    case "0":
                        info.Captions.Add(queryParams["customitemname"].ToString());
                        info.DataFields.Add(queryParams["customitemname"].ToString());
                        break;
                }
                
 
            }
		}

		#endregion
	}
}
