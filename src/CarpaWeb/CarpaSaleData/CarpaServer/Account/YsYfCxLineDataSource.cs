/*
 * Pages receivables and payables rows from the Web_QueryYsYfCxLine procedure, fetches a count with
 * a second call, and groups the dynamic columns into "Customer" captions. DoQuery keeps its result
 * in the table field, which ExpandColumn later reads, so a query must run before columns are
 * expanded.
 */
using System;
using System.Data;
using System.Linq;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
	[Serializable]
	public class YsYfCxLineDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
	{
		/// <summary>
		/// The table is not serialized, so after deserialization it stays null until DoQuery runs
		/// again.
		/// </summary>
		[NonSerialized]
		DataTable table;
		int countsum = 0;

		public YsYfCxLineDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
		{
			FieldNameIgnoreCase = false;

			queryParams = pageParams;
			queryParams["OperatorId"] = UserInfo.UserID;
			queryParams["intBpageNo"] = 1;
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			// PageRows is always 9999999. A report asks for bCount 9999999 on page 1, while the
			// grid asks for 10 with bPageNo taken from intBpageNo.
			if (IsReporting)
			{
				queryParams["PageRows"] = 9999999;
				queryParams["GoPageNo"] = 1;
				queryParams["bCount"] = 9999999;
				queryParams["bPageNo"] = 1;
				queryParams["IsSum"] = 0;
			}
			else
			{
				queryParams["PageRows"] = 9999999;
				queryParams["GoPageNo"] = 1;
				queryParams["bCount"] = 10;
				queryParams["bPageNo"] = queryParams["intBpageNo"];
				queryParams["IsSum"] = 0;
				queryParams["ShowZero"] = queryParams.GetValue<bool>("ShowZero") ? 1 : 0;
			}
			table = dbHelper.ExecuteProcedure("Web_QueryYsYfCxLine", queryParams);
			return table;
		}

		public int GetBaseCount()
		{
			int count = 0;
			
			
			
			IHashObject summaryRow = new HashObject();
			queryParams["PageRows"] = 9999999;
			queryParams["GoPageNo"] = 1;
			queryParams["bCount"] = 10;
			queryParams["bPageNo"] = queryParams["intBpageNo"];
			queryParams["IsSum"] = 1;
			queryParams["ShowZero"] = queryParams.GetValue<bool>("ShowZero") ? 1 : 0;
			// This call uses the grid's parameters except IsSum=1, and reads the total from the
			// first row, so an empty result makes Rows[0] throw.
			DataTable dataTable = AppUtilsFunction.ExecuteProcedure("Web_QueryYsYfCxLine", queryParams);
			for (int i=0;i<dataTable.Columns.Count;i++) {
				summaryRow[dataTable.Columns[i].ColumnName] = dataTable.Rows[0][dataTable.Columns[i].ColumnName];
			}
			DataRow summaryTotalRow = dataTable.Rows[0];
			count = Convert.ToInt32(summaryTotalRow["count"].ToString());
			return count;
		}


		public override int GetItemCount()
		{
			return base.GetItemCount();
		}


		public override void AddSummaryItems(SummaryItemCollection items)
		{
			DataTable table = QueryData;
			// Columns from index 3 on get summaries, and _customercount costs one more procedure
			// call.
			for (int i = 3; i < TableColumnCount; i++)
				items.Add(table.Columns[i].ColumnName);
			items.Add("_customercount", GetBaseCount());
		}

		#region 动态列

		const int cCustomerColumnStartIndex = 9;

		public void ExpandColumn(ColumnExpandInfo info)
		{
			info.Name = "Customer";
			// Columns come in pairs from index 9, and the first of each pair names the group. For
			// example, a column "X预收金额" gives the caption "X" and the fields "X预收金额" and "X预付金额",
			// and a repeated caption is skipped.
			for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i += 2)
			{
				string name = table.Columns[i].ColumnName;
				name = name.Substring(0, name.Length - 4);
				if (info.Captions.Contains(name))
					continue;

				info.Captions.Add(name);
				info.DataFields.Add(name + "预收金额");
				info.DataFields.Add(name + "预付金额");
			}
		}

		#endregion

	}
}
