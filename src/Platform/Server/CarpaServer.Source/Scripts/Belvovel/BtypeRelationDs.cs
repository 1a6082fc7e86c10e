/*
 * Lists seller rows from the merchant binding table for paging, narrowed by whether each row
 * already has a btypeid. The constructor keeps the caller's page parameters and stamps the current
 * user's ID onto them before any query runs.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Belvovel
{
    // <summary>
    // 默认供应商Datasource
    // </summary>
    [Serializable]
    public class BtypeRelationDs : XWDbPagerDataSource
    {
        public BtypeRelationDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            int isrelation = queryParams.GetValue<int>("isrelation");
            //isrelation 为0为分配的，为1未分配的
            string strsql = "select btypeid,MerchantName,MerchantId,IsSeller from Belvovel_btypeBindMerchant where IsSeller = 1";
            // Any isrelation value other than 0 or 1 adds no filter, so every seller row is
            // returned.
            if (isrelation == 0)
            { 
                strsql += " AND btypeid <> '' AND btypeid IS NOT NULL ";
            }
            else if (isrelation == 1)
            {
                strsql += " AND (btypeid = '' OR btypeid IS NULL) ";
            }
            DataTable dw = dbHelper.ExecuteSQL(strsql);
            return dw;
        }
    }
}
