/*
 * Supplies the contact picker with undeleted contacts that have no linked business unit. It
 * applies the same name-substring and creator-or-share filters as the management list and adds the
 * same derived sex column.
 */
using System;
using System.Data;
using System.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;


namespace CarpaServer.Crm
{
    /// <summary>
    /// 联系人选择的数据集（只包含未关联往来单位的联系人）
    /// </summary>
    [Serializable]
    public class ContactSelectorDataSource : XWDbPagerDataSource<ContactManagementParam>
    {
        public ContactSelectorDataSource(string connStr, ContactManagementParam param)
            : base(connStr)
        {
            queryParams = param;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A contact counts as unlinked when crm_btypeid is either NULL or an empty string, so
            // both forms are checked.
            string arSql = @"select * from crm_linkman AS a 
                                left join CRM_LinkManShared AS b ON(A.id = b.CRMLinkManID) 
                                Where deleted = 0 and (crm_btypeid is null or crm_btypeid='')";


            if (queryParams.name != string.Empty)
            {
                // The pattern is wrapped in % so that LinkMan matches anywhere; for example, a
                // name of 'li' becomes '%li%', and an empty name adds no filter.
                dbHelper.AddParameter("@name", "%" + queryParams.name + "%");
                arSql += " and LinkMan like @name";
            }

            // 非administrator用户 只能看到自己创建的 和 别人共享的联系人
            if (UserInfo.UserID != "00001")
            {
                dbHelper.AddParameter("@creator", UserInfo.UserID);
                arSql += " and (a.Createor = @creator OR b.SharedEtypeID = @creator) ";
            }

            arSql += " Order by CreateDate";

            DataTable dt = dbHelper.ExecuteSQL(arSql);
            dt.Columns.Add("sex", typeof(string));
            for (int i = 0; i < dt.Rows.Count; i++)
                dt.Rows[i]["sex"] = (bool)dt.Rows[i]["linksex"] ? "女" : "男";

            return dt;
        }
    }
}
