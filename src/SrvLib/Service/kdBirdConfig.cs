/*
 * Saves the kdbirdaccountno and kdbirdaccountkey values into sysdata and rebuilds KDBirdInfo from
 * them.
 */
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Service
{
    [NeedLogin]
    public class KdBirdConfigService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        [WebMethod]
        public void saveKdBirdConfig(IHashObject data)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@kdbirdaccountno", data.GetValue<string>("kdbirdaccountno"));
                dbHelper.AddParameter("@kdbirdaccountkey", data.GetValue<string>("kdbirdaccountkey"));
                // One batch updates both sysdata rows by subname, empties KDBirdInfo and inserts a
                // single row with userid 00001, so the table ends up holding just the new values.
                int rs = dbHelper.ExecuteNonQuerySQL(
                    @"update sysdata set subvalue = @kdbirdaccountno where subname = 'kdbirdaccountno';
                                                update sysdata set subvalue = @kdbirdaccountkey where subname = 'kdbirdaccountkey';
                                                delete from KDBirdInfo;
                                                insert into KDBirdInfo(businessid,appkey,userid)values(@kdbirdaccountno,@kdbirdaccountkey,'00001');
                                                ");
                // Drops cached system data so the new account values are read again.
                SysData.InvalidateCache();
            }
        }
    }

}
