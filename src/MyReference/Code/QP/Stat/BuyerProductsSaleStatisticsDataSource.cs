/*
 * Returns a fixed set of tree grid rows from btype for type codes under 00001 and 00002. The qty
 * and total columns are constants, and the level column is renamed rowlevel.
 */
using System;
using System.Linq;
using System.Data;
using Carpa.Web.Script;
using Carpa.Web.Script.Dose.Doc;

namespace CarpaServer.QP.Stat
{
	[Serializable]
	public class TestGridTreeExpandDataSource : Controls.TreeGridDbPagerDataSource
	{
		public TestGridTreeExpandDataSource(IHashObject para)
			: base(UserInfo.ConnectionString)
		{}

		#region DbPagerDataSource 成员

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			// The like patterns match any typeid starting with 00001 or 00002. For example,
			// 0000105 matches but 00003 does not.
			string sql = "select  bid,fullname,typeid,1 as qty, 3.5 as total ,sonnum,leveal as rowlevel from btype  WHERE typeid like '00001%' or typeid like '00002%'";

			DataTable dt = dbHelper.ExecuteSQL(sql);
			return dt;

		}

		#endregion

	}




}
