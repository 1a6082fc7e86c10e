/*
 * Lists DocFile rows for the folder given by the typeid parameter; the 00002 folder is narrowed to
 * files whose etypeid is the current user.
 */
using System;
using System.Linq;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.DocManagement
{
    [Serializable]
    public class DocBaseSource : XWDbPagerDataSource
    {
        public DocBaseSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A null typeid throws here because ToString is called on it directly. Other ids have
            // quotes doubled before being embedded in the SQL text.
            if (queryParams["typeid"].ToString() == "00002")
                return AppUtilsFunction.ExecuteSQL("select id,pathid,fullname,filesize,filetype,uploaddate,etypeid from DocFile where pathid = '00002' AND etypeid = '" + UserInfo.UserID + "'");
            else
                return AppUtilsFunction.ExecuteSQL("select id,pathid,fullname,filesize,filetype,uploaddate,etypeid from DocFile where pathid = '" + queryParams["typeid"].ToString().Replace("'", "''") + "'");
        }
    }
}
