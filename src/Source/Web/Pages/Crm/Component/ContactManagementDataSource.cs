/*
 * Builds the paged contact list. DoQuery reads undeleted contacts together with their linked
 * business unit name. It can filter by a name substring, and by creator or share recipient for
 * users other than "00001". It orders the rows by creation date and adds a display column, sex,
 * derived from the boolean linksex. The constructor stores the filter parameters that DoQuery
 * reads later.
 */
using System;
using System.Data;
using System.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;


namespace CarpaServer.Crm
{
    /// <summary>
    /// Filter values shared by both contact data sources; name defaults to empty, which means no
    /// name filter is applied.
    /// </summary>
    [Serializable]
    public class ContactManagementParam
    {
        public string name = string.Empty;
    }

    /// <summary>
    /// 联系人的数据集
    /// </summary>
    [Serializable]
    public class ContactManagementDataSource : XWDbPagerDataSource<ContactManagementParam>
    {
        public ContactManagementDataSource(string connStr, ContactManagementParam param)
            : base(connStr)
        {
            queryParams = param;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // DISTINCT collapses the repeated rows that the join to the share table produces when
            // one contact is shared with several users.
            string arSql = @"select DISTINCT a.*, b.fullName as btypename from crm_linkman a 
                            left join Crm_Btype b on a.Crm_Btypeid = b.id  
                            left join CRM_LinkManShared AS C ON(A.id = C.CRMLinkManID)
                            Where a.deleted = 0 ";

            if (queryParams.name != string.Empty)
            {
                dbHelper.AddParameter("@name", "%" + queryParams.name + "%");
                arSql += " and a.LinkMan like @name";
            }

            // 非administrator用户 只能看到自己创建的 和 别人共享的联系人
            if (UserInfo.UserID != "00001")
            {
                dbHelper.AddParameter("@creator", UserInfo.UserID);
                arSql += " and (a.Createor = @creator OR C.SharedEtypeID = @creator) ";
            }

            arSql += " Order by a.CreateDate";

            DataTable dt = dbHelper.ExecuteSQL(arSql);
            // The column is added after the query and filled row by row: a linksex of true gives
            // 女, false gives 男.
            dt.Columns.Add(new DataColumn("sex"));
            for (int i = 0; i < dt.Rows.Count; i++)
                dt.Rows[i]["sex"] = (bool)dt.Rows[i]["linksex"] ? "女" : "男";

            return dt;
        }
    }
}
